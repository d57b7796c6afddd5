// Stand-in for the bl_Hud HUD-marker plug-in component (plain; keeps its info, draws nothing).
using UnityEngine;

public class bl_Hud : MonoBehaviour
{
    public bl_HudInfo HudInfo = new bl_HudInfo();
}
