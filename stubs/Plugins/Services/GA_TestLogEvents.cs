// Stand-in for the analytics helper (plain: logs each event and does nothing else).
using UnityEngine;

public class GA_TestLogEvents
{
    private static GA_TestLogEvents s_Instance;

    public static GA_TestLogEvents Instance { get { return s_Instance ?? (s_Instance = new GA_TestLogEvents()); } }

    public void GameAnalyticeEventStart(string name) { Debug.Log("GA_TestLogEvents.GameAnalyticeEventStart(\"" + name + "\")"); }

    public void GameAnalyticeEventEnd(string name) { Debug.Log("GA_TestLogEvents.GameAnalyticeEventEnd(\"" + name + "\")"); }
}
