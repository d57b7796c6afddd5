// Stand-in for the in-app billing controller (plain: logs each call; the store answers unpaid, so nothing is restored).
using UnityEngine;

public class GSF_InAppController
{
    private static GSF_InAppController s_Instance;

    public static GSF_InAppController Instance { get { return s_Instance ?? (s_Instance = new GSF_InAppController()); } }

    public void RestorePurchases() { Debug.Log("GSF_InAppController.RestorePurchases(): nothing to restore"); }
}
