/*
 * Builds the main menu. A canvas holds the title and buttons wired to `GSF_MainMenu` actions. An
 * `NPCManager` in main-menu mode runs two background duels between copies of registered
 * characters. Each duel pairs a TeamA and a TeamB copy that target each other and have very high
 * health.
 */
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

public static class ScenesMenu
{
    public static void Build()
    {
        Transform canvas = ScenesCommon.Basics();
        Transform main = Ui.Rect("MainMenu", canvas).transform;
        Transform title = Ui.Rect("Title", main).transform;
        Ui.Label("Text", title, "Army Battle");
        Transform buttons = Ui.Rect("Buttons", main).transform;
        Image gemIcon = Ui.Rect("Gems", buttons).AddComponent<Image>();
        gemIcon.sprite = new Sprite();
        // The gem count label is a child of the gem icon, and it becomes `menu.Gems`.
        GSF_MainMenu menu = ScenesCommon.Menu(canvas, Ui.Label("Count", gemIcon.transform, "0"));
        Ui.Btn("Play", buttons, "Play", menu.PlayBtn);
        Ui.Btn("Help", buttons, "Help", () => menu.HelpScreen.SetActive(true));
        Ui.Btn("Reset", buttons, "Reset", menu.ResetSaveData);
        Ui.Btn("Sandbox", buttons, "Sandbox", menu.SandboxMode);
        // The Shop button has no action, so clicking it only advances a frame.
        Ui.Btn("Shop", buttons, "Shop", null);
        Ui.Btn("Quit", buttons, "Quit", () => menu.ExitDialogue.SetActive(true));
        Transform grid = Ui.Rect("Buttons Grid", buttons).transform;
        Ui.Btn("RemoveAds", grid, "Remove ads", menu.RemoveBanner);
        Transform grid1 = Ui.Rect("Buttons Grid (1)", buttons).transform;
        Ui.Btn("Epics", grid1, "Epics", menu.EpicSelection);
        Ui.Btn("RateUs", grid1, "Rate us", menu.ShowRateUs);
        Ui.Btn("Restore", grid1, "Restore", menu.RestorePurchases);
        Ui.Btn("MoreFun", grid1, "More fun", menu.MoreFunBtn);

        // Only the fields the background duels use are set, together with `forMainMenu`; the grid
        // and UI fields used in gameplay stay unset.
        NPCManager manager = new GameObject("NPCManager").AddComponent<NPCManager>();
        manager.forMainMenu = true;
        manager.BloodSplat = Assets.Blood;
        manager.offsetPoint = Assets.RetreatPoint;
        manager.MeleeClips = Assets.Melee;
        manager.PoolManager = new GameObject("Projectiles").AddComponent<SpawnPool>().transform;
        Transform battle = new GameObject("Battle").transform;
        // Character 0 (Swordsman) fights 3.5 units apart along z at x -4. Character 1 (Archer)
        // fights 16 units apart at x 4.
        Duel(battle, 0, new Vector3(-4f, 0f, 0f), new Vector3(-4f, 0f, 3.5f));
        Duel(battle, 1, new Vector3(4f, 0f, -6f), new Vector3(4f, 0f, 10f));
    }

    /// <summary>
    /// Both fighters are created before they are linked, because each needs the other's behaviour
    /// and transform.
    /// </summary>
    static void Duel(Transform battle, int character, Vector3 a, Vector3 b)
    {
        NPCBehaviour first = Fighter(battle, character, NPCTeams.TeamA, a);
        NPCBehaviour second = Fighter(battle, character, NPCTeams.TeamB, b);
        first.TargetAI_B = second;
        first.TargetAI_T = second.transform;
        second.TargetAI_B = first;
        second.TargetAI_T = first.transform;
    }

    static NPCBehaviour Fighter(Transform battle, int character, NPCTeams team, Vector3 position)
    {
        // The copy is made from the registered template, with the battle node as parent, so its
        // components start with the stats set in `Units`.
        GameObject unit = Object.Instantiate(Assets.Meta.MetaData[character].Prefab, position, Quaternion.identity, battle);
        AttributesSetter setter = unit.GetComponent<AttributesSetter>();
        setter.AlreadyPlaced = true;
        setter.Team = team;
        // `characterID` is the `Meta` index used to pick the template. The colour comes from the
        // team colours copied in `Assets.Make`.
        setter.characterID = character;
        setter.color = team == NPCTeams.TeamA ? Assets.Colors.TeamA : Assets.Colors.TeamB;
        NPCBehaviour npc = unit.GetComponent<NPCBehaviour>();
        npc.IsForMainMenu = true;
        // A health of 100000 replaces the template value (100 for the Swordsman, 70 for the
        // Archer), which keeps the duel going.
        npc.Health = 100000f;
        return npc;
    }
}
