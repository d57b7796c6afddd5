/*
 * On Start, shows picture on this object's Image and wires its Button so that a click shows this
 * character's specification and selects it for placing. Image and Button must be on the same
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowImageOnButtons : MonoBehaviour
{
    public Sprite picture;
    public int characterId;
    public int UpgradeId;
    public ShowSpecificationOfArmyMan specification;
    public int x;
    public GameObject Locked;

    void Start()
    {
        GetComponent<Image>().sprite = picture;
        GetComponent<Button>().onClick.AddListener(() => specification.ShowSpecification(characterId, UpgradeId));
    }
}
