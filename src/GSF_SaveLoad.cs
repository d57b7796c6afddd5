/*
 * Stores SaveData.Instance as JSON in SaveData.json under Application.persistentDataPath.
 * LoadProgress replaces Instance only when the file exists and otherwise keeps what Instance
 * already holds. It then copies the level into GameManager, so both singletons must exist before
 * it is called.
 */
using System.IO;
using UnityEngine;

public static class GSF_SaveLoad
{
    static string FilePath
    {
        get { return Path.Combine(Application.persistentDataPath, "SaveData.json"); }
    }

    public static void LoadProgress()
    {
        if (File.Exists(FilePath))
        {
            SaveData.Instance = JsonUtility.FromJson<SaveData>(File.ReadAllText(FilePath));
        }
        GameManager.Instance.CurrentLevel = SaveData.Instance.Level;
    }

    public static void SaveProgress()
    {
        // CreateDirectory does nothing when the folder already exists, so the first save on a
        // fresh install can still write the file.
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath, JsonUtility.ToJson(SaveData.Instance));
    }

    public static void DeleteProgress()
    {
        // File.Delete raises no error when there is no save file to remove.
        File.Delete(FilePath);
    }
}
