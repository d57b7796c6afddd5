/*
 * Spawns one Prefab button under this transform for each meta entry whose CharacterType matches
 * type. It returns the buttons and appends each entry's meta index to index in the same order.
 */
using System.Collections.Generic;
using UnityEngine;

public class InstantiateButtons : MonoBehaviour
{
    public CharacterTypes type;
    public GameObject Prefab;
    List<GameMetaData> GameMetaList;
    public List<int> index;

    public List<GameObject> InitiateObjects()
    {
        GameMetaList = GameMeta.GetMetaList();
        List<GameObject> created = new List<GameObject>();

        for (int i = 0; i < GameMetaList.Count; i++)
        {
            if (GameMetaList[i].CharacterType == type)
            {
                GameObject button = Instantiate(Prefab, this.transform);
                created.Add(button);
                index.Add(i);
            }
        }
        return created;
    }
}
