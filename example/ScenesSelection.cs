/*
 * Builds the player-selection scene from the shared pieces: a canvas, the army panel, a menu whose
 * gem label sits directly on the canvas, and a Play button bound to `PlayBtn`.
 */
using UnityEngine;

public static class ScenesSelection
{
    public static void Build()
    {
        Transform canvas = ScenesCommon.Basics();
        ScenesCommon.Army(canvas);
        GSF_MainMenu menu = ScenesCommon.Menu(canvas, Ui.Label("Gems", canvas, "0"));
        Ui.Btn("Play", canvas, "Play", menu.PlayBtn);
    }
}
