/*
 * Progress that GSF_SaveLoad saves as JSON: gems, level and per-character upgrade entries. The
 * constructor adds one CharacterIDs entry for each GameMeta character, and one EpicCharacters
 * entry for each Epic one, so GameMeta must already be enabled.
 */
using System.Collections.Generic;

[System.Serializable]
public class SaveData
{
    public static SaveData Instance;

    public int Gems;
    public int Level = 1;
    public List<CharacterData> CharacterIDs = new List<CharacterData>();
    public List<CharacterData> EpicCharacters = new List<CharacterData>();

    public SaveData()
    {
        List<GameMetaData> meta = GameMeta.GetMetaList();
        for (int i = 0; i < meta.Count; i++)
        {
            CharacterIDs.Add(new CharacterData { CharacterID = i });
            if (meta[i].CharacterType == CharacterTypes.Epic)
            {
                EpicCharacters.Add(new CharacterData { CharacterID = i });
            }
        }
    }
}
