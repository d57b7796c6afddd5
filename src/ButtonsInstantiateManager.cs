/*
 * Builds character buttons at startup. After the class-button listeners are wired, each panel
 * spawns one button per matching meta entry. Each button's ShowImageOnButtons then gets the icon,
 * the character and upgrade IDs, and the shared specification view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonsInstantiateManager : MonoBehaviour
{

    public InstantiateButtons[] AllPanels;
    public ShowSpecificationOfArmyMan specification;
    public GameObject Locked;
    List<GameObject> Objs;
    List<int> indices;
    ClassContainer Container;
    int characterId, upgradeId;


    // Start is called before the first frame update
    void Start()
    {
        Container = this.GetComponent<ClassContainer>();
        Container.SetListener();

        for (int k = 0; k < AllPanels.Length; k++)
        {
            Objs = AllPanels[k].InitiateObjects();

            // indices is the panel's own index list, which InitiateObjects fills in creation
            // order, so indices[m] is the meta index behind Objs[m]. For example, matches at meta
            // 0, 3 and 5 make buttons 0 to 2 read CharacterIDs[0], [3] and [5].
            indices = AllPanels[k].index;

            print(indices.Count + "   " + Objs.Count);

            for (int m = 0; m < Objs.Count; m++)
            {
                if(AllPanels[k].type != CharacterTypes.Epic)
                {
                    characterId = SaveData.Instance.CharacterIDs[indices[m]].CharacterID;
                    upgradeId = SaveData.Instance.CharacterIDs[indices[m]].UpgradeID;

                    Objs[m].GetComponent<ShowImageOnButtons>().picture = GameMeta.GetMetaList()[characterId].Icon;
                    Objs[m].GetComponent<ShowImageOnButtons>().characterId = characterId;
                    Objs[m].GetComponent<ShowImageOnButtons>().UpgradeId = upgradeId;
                    Objs[m].GetComponent<ShowImageOnButtons>().specification = specification;
                }

                else{
                    // Epic panels ignore meta indices and take the m-th saved epic entry, with the
                    // upgrade fixed at 0, position m stored in x, and the shared Locked object.
                    characterId = SaveData.Instance.EpicCharacters[m].CharacterID;
                    
                    Objs[m].GetComponent<ShowImageOnButtons>().picture = GameMeta.GetMetaList()[characterId].Icon;
                    Objs[m].GetComponent<ShowImageOnButtons>().characterId = characterId;
                    Objs[m].GetComponent<ShowImageOnButtons>().UpgradeId = 0;

                    Objs[m].GetComponent<ShowImageOnButtons>().x = m;
                    
                    Objs[m].GetComponent<ShowImageOnButtons>().specification = specification;

                    Objs[m].GetComponent<ShowImageOnButtons>().Locked = Locked;
                }
            }
        }
    }
}
