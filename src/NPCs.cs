/*
 * Serializable pairing of an NPC's behaviour with its transform, both set together at
 * construction.
 */
using UnityEngine;

[System.Serializable]
public class NPCs
{
    public NPCBehaviour AI;
    public Transform AITransform;

    public NPCs(NPCBehaviour AI, Transform AITransform)
    {
        this.AI = AI;
        this.AITransform = AITransform;
    }
}
