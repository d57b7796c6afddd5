/*
 * One catalogue entry: prefab, icon, character type and one material per team.
 */
using UnityEngine;

[System.Serializable]
public class GameMetaData
{
    public GameObject Prefab;
    public Sprite Icon;
    public CharacterTypes CharacterType;
    public Material TeamA;
    public Material TeamB;
}
