/// <summary>
/// States an NPC's behaviour can be in, from Idle to FlyDown.
/// </summary>
public enum NPCStates
{
    Idle,
    Search,
    Chase,
    Strafe,
    Attack,
    Dead,
    Retreat,
    FlyUp,
    FlyDown
}
