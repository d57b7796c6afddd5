// Stand-in for the bl_Hud plug-in's marker settings (plain data).
using System;
using UnityEngine;

[Serializable]
public class bl_HudInfo
{
    public Transform m_Target;
    public int m_UpgradeNumber;
}
