/// <summary>
/// Four ways a death may be carried out, from animation to object replacement.
/// </summary>
public enum DeadType
{
    ByAnimation,
    ByRagdoll,
    ByReplacingObject,
    ByThrowingChild
}
