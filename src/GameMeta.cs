/*
 * ScriptableObject holding the character catalogue; the last one enabled becomes the static
 * Instance that GetMetaList reads.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameMeta : ScriptableObject
{
    public static GameMeta Instance;
    public List<GameMetaData> MetaData;

    void OnEnable()
    {
        Instance = this;
    }

    public static List<GameMetaData> GetMetaList()
    {
        return Instance.MetaData;
    }
}
