/// <summary>
/// NPC size class; Giant targets take projectile hits through ReceiveDamageGiant.
/// </summary>
public enum NPCEra
{
    Normal,
    Giant,
    Kamikaze
}
