/*
 * Fills the panel with a character's icon, name, upgrade level, health and damage, reading the
 * stats from the NPCBehaviour on its prefab. It then selects that character in GameManager and
 * turns placing mode on.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowSpecificationOfArmyMan : MonoBehaviour
{
    public Text Specification;
    public Image Picture;

    public void ShowSpecification(int characterId, int upgradeId)
    {
        GameMetaData Meta = GameMeta.GetMetaList()[characterId];
        NPCBehaviour NPC = Meta.Prefab.GetComponentInChildren<NPCBehaviour>();
        Picture.sprite = Meta.Icon;
        // With upgradeId 2 this reads like "Knight Lv2 HP 100 DMG 10", taking the name from the
        // prefab and the numbers from its NPCBehaviour.
        Specification.text = Meta.Prefab.name + " Lv" + upgradeId + " HP " + NPC.Health + " DMG " + NPC.Damage;
        GameManager.Instance.MetaOfPlayer = Meta;
        GameManager.Instance.Prefab_to_Instantiate = Meta.Prefab;
        GameManager.Instance.isPlacing = true;
    }
}
