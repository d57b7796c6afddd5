/*
 * Holds the building blocks shared by the scenes. `Basics` creates the per-scene manager, event
 * system and root "Canvas" and returns the canvas. `Menu` and `Army` then build under that canvas.
 * `Army` reads `Assets.Meta`, so it needs the character list filled and holding at least four
 * entries.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class ScenesCommon
{
    public static Transform Basics()
    {
        new GameObject("GameManager").AddComponent<GameManager>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        // The canvas has no parent and is named "Canvas". `ScriptRunner.Find` paths and
        // `ScriptRunner.Show` locate it by that exact name.
        return Ui.Rect("Canvas", null).transform;
    }

    public static GSF_MainMenu Menu(Transform canvas, Text gems)
    {
        GSF_MainMenu menu = new GameObject("GSF_MainMenu").AddComponent<GSF_MainMenu>();
        menu.NextScene = Scenes.GamePlay;
        menu.Gems = gems;
        // Help and Exit start active and Loading starts hidden. The close buttons only deactivate
        // their panel through lambdas that capture `menu`.
        menu.HelpScreen = Ui.Panel("Help", canvas, true);
        Ui.Label("Text", menu.HelpScreen.transform, "Place your army on the grid, then press Play.");
        Ui.Btn("Close", menu.HelpScreen.transform, "Close", () => menu.HelpScreen.SetActive(false));
        menu.ExitDialogue = Ui.Panel("Exit", canvas, true);
        // Yes and No are nested under "Title", so a script reaches them as
        // `Canvas/Exit/Title/Yes`.
        Transform title = Ui.Rect("Title", menu.ExitDialogue.transform).transform;
        Ui.Label("Text", title, "Quit?");
        Ui.Btn("Yes", title, "Yes", menu.Exit);
        Ui.Btn("No", title, "No", () => menu.ExitDialogue.SetActive(false));
        menu.LoadingScreen = Ui.Panel("Loading", canvas, false);
        Ui.Label("Text", menu.LoadingScreen.transform, "Loading...");
        menu.FillBar = Ui.Rect("Bar", menu.LoadingScreen.transform).AddComponent<Image>();
        menu.FillBar.fillAmount = 0f;
        return menu;
    }

    public static GameObject Army(Transform canvas)
    {
        GameObject army = Ui.Panel("Army", canvas, true);
        army.AddComponent<CanvasGroup>();
        ShowSpecificationOfArmyMan spec = Ui.Rect("Spec", army.transform).AddComponent<ShowSpecificationOfArmyMan>();
        spec.Specification = Ui.Label("Text", spec.transform, "Choose a unit");
        spec.Picture = Ui.Rect("Picture", spec.transform).AddComponent<Image>();

        Transform tabs = Ui.Rect("Tabs", army.transform).transform;
        // Normal starts visible and Epic hidden. `armyClass` lists them in the same order as the
        // tab buttons created below.
        InstantiateButtons normal = Panel(army, CharacterTypes.Normal, true);
        InstantiateButtons epic = Panel(army, CharacterTypes.Epic, false);
        ArmySelection classes = army.AddComponent<ArmySelection>();
        classes.armyClass = new[] { normal.gameObject, epic.gameObject };
        Ui.Btn("Normal", tabs, "Army", () => Show(classes, normal));
        Ui.Btn("Epic", tabs, "Epics", () => Show(classes, epic));
        // This runs after the two tab buttons exist, so `tabs.GetChild(0)` is the "Normal" button.
        // Moving it above them would make `GetChild` fail on an empty "Tabs".
        classes.HighlightedImage = Ui.Rect("Highlight", tabs.GetChild(0)).AddComponent<Image>().gameObject;

        ButtonsInstantiateManager buttons = army.AddComponent<ButtonsInstantiateManager>();
        buttons.AllPanels = new[] { normal, epic };
        buttons.specification = spec;
        buttons.Locked = Ui.Panel("Locked", army.transform, false);
        ClassContainer container = army.AddComponent<ClassContainer>();
        container.specification = spec;
        container.ClassButtons = new List<Button>();
        Transform row = Ui.Rect("Classes", army.transform).transform;
        // The count of four is fixed, so the row always shows the first four registered characters
        // (Swordsman, Archer, Knight, Tank). A list with fewer entries would throw. The buttons
        // get a null action, so no listener is attached.
        for (int i = 0; i < 4; i++)
        {
            container.ClassButtons.Add(Ui.Btn(Assets.Meta.MetaData[i].Prefab.name, row, Assets.Meta.MetaData[i].Prefab.name, null));
        }
        return army;
    }

    static InstantiateButtons Panel(GameObject army, CharacterTypes type, bool active)
    {
        InstantiateButtons panel = Ui.Panel(type.ToString() + "Units", army.transform, active).AddComponent<InstantiateButtons>();
        panel.type = type;
        panel.Prefab = Assets.UnitButton;
        return panel;
    }

    /// <summary>
    /// Handler for the tab buttons: `ShowClass` receives the panel's GameObject, then
    /// `SwitchHighlighted` is called with no arguments.
    /// </summary>
    static void Show(ArmySelection classes, InstantiateButtons panel)
    {
        classes.ShowClass(panel.gameObject);
        classes.SwitchHighlighted();
    }
}
