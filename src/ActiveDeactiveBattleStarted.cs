/*
 * Shows or hides the assigned battle panel: HideBattlePanel(true) deactivates it and false shows
 * it.
 */
using UnityEngine;

public class ActiveDeactiveBattleStarted : MonoBehaviour
{
    public GameObject BattlePanel;

    public void HideBattlePanel(bool Hide)
    {
        BattlePanel.SetActive(!Hide);
    }
}
