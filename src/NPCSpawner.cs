/*
 * Handles placing units on two grids of cells, one per team. While GameManager is in placing mode,
 * Update shows only the active team's cells on every frame. Spawn takes a cell and instantiates
 * the chosen prefab two units above it. It fills the prefab's AttributesSetter with team, ids and
 * team colour before the prefab's Start runs, then marks the cell occupied by that object.
 */
using UnityEngine;

public class NPCSpawner : MonoBehaviour
{
    public static NPCSpawner Instance { get; private set; }
    public NPCTeams Placing;
    public Transform ParentA;
    public Transform ParentB;

    void Awake()
    {
        // Only the first spawner becomes Instance; later ones keep running but cannot be reached
        // through it.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    void Update()
    {
        if (GameManager.Instance.isPlacing)
        {
            ShowCells(ParentA, Placing == NPCTeams.TeamA);
            ShowCells(ParentB, Placing == NPCTeams.TeamB);
        }
    }

    void ShowCells(Transform Grid, bool Show)
    {
        // Only direct children of the grid are toggled, not deeper descendants.
        foreach (Transform Cell in Grid)
        {
            Cell.gameObject.SetActive(Show);
        }
    }

    public void SwitchTeam()
    {
        Placing = Placing == NPCTeams.TeamA ? NPCTeams.TeamB : NPCTeams.TeamA;
    }

    public void Spawn(CellInfo Cell)
    {
        // Nothing is placed outside placing mode, without a chosen prefab, or on an occupied cell.
        if (!GameManager.Instance.isPlacing || GameManager.Instance.Prefab_to_Instantiate == null || Cell.GetBoolOccupied())
        {
            return;
        }
        // The character id is the entry's index in GameMeta's list; it also indexes
        // SaveData.CharacterIDs, which SaveData fills with one entry per catalogue item in the
        // same order.
        int CharacterID = GameMeta.GetMetaList().IndexOf(GameManager.Instance.MetaOfPlayer);
        GameObject t = Instantiate(GameManager.Instance.Prefab_to_Instantiate, Cell.transform.position + Vector3.up * 2, Quaternion.identity);
        AttributesSetter Setter = t.GetComponent<AttributesSetter>();
        Setter.AlreadyPlaced = true;
        Setter.Team = Placing;
        Setter.characterID = CharacterID;
        Setter.upgradeID = SaveData.Instance.CharacterIDs[CharacterID].UpgradeID;
        Setter.color = Placing == NPCTeams.TeamA ? WritingScriptableObject.Instance.TeamA : WritingScriptableObject.Instance.TeamB;
        Cell.SetBoolOccupied(true);
        Cell.SetObjectOccupied(t);
    }
}
