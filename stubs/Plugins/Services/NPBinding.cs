// Stand-in for the native-plug-in binding's review prompt (plain: logs the request and does nothing else).
using UnityEngine;

public static class NPBinding
{
    public static readonly UtilityBinding Utility = new UtilityBinding();

    public class UtilityBinding
    {
        public readonly RateMyAppBinding RateMyApp = new RateMyAppBinding();
    }

    public class RateMyAppBinding
    {
        public void AskForReviewNow() { Debug.Log("NPBinding.Utility.RateMyApp.AskForReviewNow()"); }
    }
}
