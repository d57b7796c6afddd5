/// <summary>
/// Three weapon kinds: MELEE, PROJECTILE and SEQUENCIAL.
/// </summary>
public enum NPCWeapons
{
    MELEE,
    PROJECTILE,
    SEQUENCIAL
}
