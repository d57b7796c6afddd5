using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ClassContainer : MonoBehaviour
{
	[Header("Class Buttons")]
	public List<Button> ClassButtons;
	[Header("")]
	public ShowSpecificationOfArmyMan specification;
	public void SetListener()
	{
		for (int i = 0; i < ClassButtons.Count; i++)
		{
			// Button i is tied to save entry i, so ClassButtons must not outnumber CharacterIDs.
			int characterId = SaveData.Instance.CharacterIDs[i].CharacterID;
			int upgradeId = SaveData.Instance.CharacterIDs[i].UpgradeID;
			// characterId and upgradeId are loop-local copies, so each listener keeps its own IDs.
			ClassButtons[i].onClick.AddListener(() => specification.ShowSpecification(characterId, upgradeId));
		}
	}
}
