/// <summary>
/// Serializable save entry pairing a character index with its upgrade id.
/// </summary>
[System.Serializable]
public class CharacterData
{
    public int CharacterID;
    public int UpgradeID;
}
