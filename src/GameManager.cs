/*
 * Persistent singleton holding battle, sandbox and placement state, the selected character and the
 * current level. The first instance survives scene loads, and any later copy destroys itself.
 * TaskComplete advances the level, capped at LevelManager's level count, writes it into SaveData
 * and saves it to disk.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; private set; }

    public bool BattleStarted;
    public bool Sandbox;
    public bool isPlacing;
    public bool Initialized;
    public GameMetaData MetaOfPlayer;
    public GameObject Prefab_to_Instantiate;
    public int CurrentLevel = 1;
    public List<int> Index;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            // Returning here keeps the duplicate from overwriting Instance before it is destroyed.
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void TaskComplete()
    {
        // Without a LevelManager the level does not advance; with 5 levels, level 4 becomes 5 and
        // level 5 stays 5.
        if (LevelManager.Instance != null && CurrentLevel < LevelManager.Instance.Levels.Length)
        {
            CurrentLevel++;
        }
        SaveData.Instance.Level = CurrentLevel;
        GSF_SaveLoad.SaveProgress();
    }

    public void GameLoose(int level)
    {
        GSF_SaveLoad.SaveProgress();
    }
}
