/*
 * Holds a grid cell's occupied flag and its placed object; clicking the cell's collider hands this
 * cell to NPCSpawner.Instance.Spawn.
 */
using UnityEngine;

public class CellInfo : MonoBehaviour
{
    private bool IsOccupied;

    private GameObject SpawnObj;
 
    public void SetBoolOccupied(bool value)
    {
        IsOccupied = value;
    }

    public bool GetBoolOccupied()
    {
        return IsOccupied;
    }


    public void SetObjectOccupied(GameObject PlacedOnCell)
    {
        SpawnObj = PlacedOnCell;
    }

    public GameObject GetObjectOccupied()
    {
        return SpawnObj;
    }

    void OnMouseDown()
    {
        NPCSpawner.Instance.Spawn(this);
    }
}
