/*
 * On Start, pushes this object's team, character id, upgrade id and tint colour onto every active
 * NPCBehaviour beneath it, but only when AlreadyPlaced is set. NPCSpawner fills these fields right
 * after instantiating, so they are in place before Start runs.
 */
using UnityEngine;

public class AttributesSetter : MonoBehaviour
{
    public bool ChangeRotation;
    public bool AlreadyPlaced;
    public NPCTeams Team;
    public int characterID;
    public int upgradeID;
    public Color color;

    void Start()
    {
        if (!AlreadyPlaced)
        {
            return;
        }
        foreach (NPCBehaviour npc in GetComponentsInChildren<NPCBehaviour>())
        {
            npc.Team = Team;
            npc.CharacterId = characterID;
            npc.UpgradeId = upgradeID;
            npc.Rend.material.color = color;
        }
    }
}
