/// <summary>
/// Two air-force tiers, PatrolingAttack and StayInAir; nothing here acts on them.
/// </summary>
public enum AirForceTier
{
    PatrolingAttack,
    StayInAir
}
