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
        NPCBehaviour npc = GetComponent<NPCBehaviour>();
        npc.Team = Team;
        npc.CharacterId = characterID;
        npc.UpgradeId = upgradeID;
        npc.Rend.material.color = color;
    }
}
