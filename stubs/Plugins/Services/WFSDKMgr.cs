// Stand-in for the ad SDK manager (plain: logs each call and does nothing else; no ad, no reward).
using UnityEngine;

public class WFSDKMgr
{
    private static WFSDKMgr s_Instance;

    public static WFSDKMgr Instance { get { return s_Instance ?? (s_Instance = new WFSDKMgr()); } }

    public void showInteractionAD(int id, string text) { Debug.Log("WFSDKMgr.showInteractionAD(" + id + ", \"" + text + "\")"); }

    public void showRewardInteractionAD(int id, string text) { Debug.Log("WFSDKMgr.showRewardInteractionAD(" + id + ", \"" + text + "\")"); }

    public bool GetHideAddGoldState()
    {
        Debug.Log("WFSDKMgr.GetHideAddGoldState() -> false");
        return false;
    }

    public int GetSDKOpenValue()
    {
        Debug.Log("WFSDKMgr.GetSDKOpenValue() -> 0");
        return 0;
    }

    public void androidinitExit()
    {
        Debug.Log("WFSDKMgr.androidinitExit()");
        Application.Quit();
    }
}
