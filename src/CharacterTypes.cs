/// <summary>
/// Character rarity; SaveData also lists every Epic character in EpicCharacters.
/// </summary>
public enum CharacterTypes
{
    Normal,
    Epic
}
