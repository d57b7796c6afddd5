/*
 * Drives a class-selection menu: ShowClass shows only the chosen class object, and
 * SwitchHighlighted moves a shared highlight image onto whichever UI object the EventSystem
 * currently has selected.
 */
using UnityEngine;

public class ArmySelection : MonoBehaviour
{

    public GameObject[] armyClass;
    public GameObject HighlightedImage;
    Vector3 newPos;
 

    public void ShowClass(GameObject showingClass)
    {
        for (int i = 0; i < armyClass.Length; i++)
        {
            armyClass[i].SetActive(false);
        }

        showingClass.SetActive(true);
    }

    public void SwitchHighlighted()
    {
        HighlightedImage.transform.parent = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.transform;
        HighlightedImage.GetComponent<RectTransform>().localPosition = Vector3.zero;
    }

}
