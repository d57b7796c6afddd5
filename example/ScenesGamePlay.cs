/*
 * Builds the battle scene from shared assets. It creates two 4 x 4 placement grids and a spawner,
 * fills the many fields of `NPCManager`, and adds the army panel, HUD and result panels. It then
 * adds a camera rig and a `LevelManager` with two fixed enemy layouts. `Build` only creates and
 * assigns objects; the one thing it starts is the calm music.
 */
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;

public static class ScenesGamePlay
{
    public static void Build()
    {
        Transform canvas = ScenesCommon.Basics();
        // Layer 10 puts grid A at z 0 and layer 11 puts grid B at z 24. The returned transform is
        // the "Cells" child, and its parent is the named grid node given to `GridA`/`GridB`.
        Transform cellsA = Grid("GridA", 10);
        Transform cellsB = Grid("GridB", 11);
        NPCSpawner spawner = new GameObject("NPCSpawner").AddComponent<NPCSpawner>();
        spawner.ParentA = cellsA;
        spawner.ParentB = cellsB;

        NPCManager manager = new GameObject("NPCManager").AddComponent<NPCManager>();
        manager.GridA = cellsA.parent.gameObject;
        manager.GridB = cellsB.parent.gameObject;
        manager.ParentA = cellsA.gameObject;
        manager.ParentB = cellsB.gameObject;
        manager.Cell = Assets.Cell;
        manager.TeamAM1 = Assets.CellA1;
        manager.TeamAM2 = Assets.CellA2;
        manager.TeamBM1 = Assets.CellB1;
        manager.TeamBM2 = Assets.CellB2;
        // Four rows and four columns at a spacing of 3 equal the 3 x 3 footprint of the cell
        // template.
        manager.Rows = 4f;
        manager.Columns = 4f;
        manager.CellOffset = 3f;
        manager.CellOffsetZ = 3f;
        manager.offsetPoint = Assets.RetreatPoint;
        manager.Qabar = Assets.Grave;
        manager.BloodSplat = Assets.Blood;
        manager.MeleeClips = Assets.Melee;
        manager.PoolManager = new GameObject("Projectiles").AddComponent<SpawnPool>().transform;
        manager.Center = Ui.Node("Center", null, new Vector3(0f, 0f, 16.5f)).transform;
        manager.HudSystem = new GameObject("HudSystem");
        Transform audio = new GameObject("Audio").transform;
        manager.Source = Ui.Add<AudioSource>("Sfx", audio);
        manager.NormalGameplay = Ui.Add<AudioSource>("Calm", audio);
        manager.NormalGameplay.clip = Assets.Calm;
        // Only the calm track plays at build time. The fight source has its clip but is not
        // started here.
        manager.NormalGameplay.Play();
        manager.FightGameplay = Ui.Add<AudioSource>("Fight", audio);
        manager.FightGameplay.clip = Assets.Fight;

        GameObject army = ScenesCommon.Army(canvas);
        // The Play and Switch team buttons sit inside the army panel, so scripts reach them as
        // `Canvas/Army/Play` and `Canvas/Army/Team`.
        manager.Play = Ui.Btn("Play", army.transform, "Play", manager.StartBattle).gameObject;
        Ui.Btn("Team", army.transform, "Switch team", spawner.SwitchTeam);
        Ui.Btn("MoveOut", canvas, "Hide army", manager.MoveOut);
        Ui.Btn("MoveIn", canvas, "Show army", manager.MoveIn);
        manager.Reference = canvas.gameObject.AddComponent<ActiveDeactiveBattleStarted>();
        manager.Reference.BattlePanel = army;
        GameObject popUp = Ui.Panel("PopUp", canvas, false);
        // The popup starts both inactive and at zero scale. Its one label is empty; the message
        // text lives in `PopUpInfo.Text`.
        popUp.transform.localScale = Vector3.zero;
        Ui.Label("Text", popUp.transform, "");
        manager.info = new PopUpInfo { PopUp = popUp, Text = "Place your army first", MovingPanel = army };
        // `Out` sits 800 units to the left of `In`, which stays at the canvas origin.
        manager.info.Out = Ui.Rect("Out", canvas);
        manager.info.Out.transform.localPosition = new Vector3(-800f, 0f, 0f);
        manager.info.In = Ui.Rect("In", canvas);

        manager.Pause = Ui.Panel("Battle", canvas, false);
        manager.CurrentTeamA = Ui.Label("TeamA", manager.Pause.transform, "0");
        manager.CurrentTeamB = Ui.Label("TeamB", manager.Pause.transform, "0");
        manager.BattleCompleted = Ui.Panel("Won", canvas, false);
        manager.SandBoxWinText = Ui.Label("Result", manager.BattleCompleted.transform, "");
        // `Stats` returns six labels in the order Total, Killed, Dead for TeamA, then the same for
        // TeamB, which is why indexes 0 to 5 map as below.
        Text[] won = Stats(manager.BattleCompleted.transform);
        manager.CompleteGameTotalTeamA = won[0];
        manager.CompleteGameKilledTeamA = won[1];
        manager.CompleteGameDeadTeamA = won[2];
        manager.CompleteGameTotalTeamB = won[3];
        manager.CompleteGameKilledTeamB = won[4];
        manager.CompleteGameDeadTeamB = won[5];
        manager.BattleLoose = Ui.Panel("Lost", canvas, false);
        Text[] lost = Stats(manager.BattleLoose.transform);
        manager.FailGameTotalTeamA = lost[0];
        manager.FailGameKilledTeamA = lost[1];
        manager.FailGameDeadTeamA = lost[2];
        manager.FailGameTotalTeamB = lost[3];
        manager.FailGameKilledTeamB = lost[4];
        manager.FailGameDeadTeamB = lost[5];

        CanvasGroup controls = Ui.Rect("Controls", canvas).AddComponent<CanvasGroup>();
        // The placement camera starts at (0, 25, -15) pitched down 50 degrees. `CameraMovement`
        // starts disabled with its own start pose at (0, 15, -8) pitched 40 degrees.
        GameObject view = Ui.Node("Main Camera", null, new Vector3(0f, 25f, -15f));
        view.transform.rotation = Quaternion.Euler(50f, 0f, 0f);
        manager.Cam = view.AddComponent<PlacementCamera>();
        manager.Cam.Group = army.GetComponent<CanvasGroup>();
        manager.CamMove = view.AddComponent<CameraMovement>();
        manager.CamMove.enabled = false;
        manager.CamMove.Group = controls;
        manager.CamMove.StartPos = Ui.Node("CameraStart", null, new Vector3(0f, 15f, -8f)).transform;
        manager.CamMove.StartPos.rotation = Quaternion.Euler(40f, 0f, 0f);
        // Bounds on each axis for `CameraMovement`: x from -20 to 20, y from 5 to 40, z from -30
        // to 50.
        manager.CamMove.xMinLimit = -20f;
        manager.CamMove.xMaxLimit = 20f;
        manager.CamMove.yMinLimit = 5f;
        manager.CamMove.yMaxLimit = 40f;
        manager.CamMove.zMinLimit = -30f;
        manager.CamMove.zMaxLimit = 50f;
        manager.CamMove.shakeDuration = 1f;
        manager.CamMove.shakeDurationMelee = 1f;
        manager.camm = new GameObject("ActionCam");
        ActionCamera action = Ui.Add<ActionCamera>("Camera", manager.camm.transform);
        action.MainCameraObj = view;
        action.PlayerControls = controls;
        action.ActionObj = manager.camm;
        // The action camera root is created and wired to the main camera, then deactivated.
        manager.camm.SetActive(false);

        // The level grid uses layer 11 as well, so it lands at z 24 like grid B. It is coloured
        // with team B's cell materials, passed through fields named `TeamAM1`/`TeamAM2`.
        Transform levelCells = Grid("LevelGrid", 11);
        LevelManager levels = new GameObject("LevelManager").AddComponent<LevelManager>();
        levels.DelimiterChars = new[] { ',' };
        levels.GridB = levelCells;
        levels.ParentB = levelCells.gameObject;
        levels.ParentTeamB = new GameObject("EnemyArmy").transform;
        levels.Cell = Assets.Cell;
        levels.TeamAM1 = Assets.CellB1;
        levels.TeamAM2 = Assets.CellB2;
        levels.Rows = 4f;
        levels.Columns = 4f;
        levels.CellOffset = 3f;
        levels.CellOffsetZ = 3f;
        // Each level is a list of comma-separated entries that are split on `DelimiterChars`. Only
        // level 2 sets `LookAt`, which points at `manager.Center`.
        levels.Levels = new[]
        {
            new LevelManager.TotalLevels { LevelNo = "1", Levels = new[] { "4,0,0", "8,0,0", "6,1,0", "10,1,0" } },
            new LevelManager.TotalLevels { LevelNo = "2", Levels = new[] { "0,2,0", "12,0,1", "5,3,0", "9,5,0", "15,1,2" }, LookAt = manager.Center }
        };
    }

    /// <summary>
    /// Only layer 10 gets z 0; every other layer is placed at z 24. The grid node sits at x -4.5,
    /// and the returned transform is its "Cells" child, which carries the layer.
    /// </summary>
    static Transform Grid(string name, int layer)
    {
        GameObject grid = Ui.Node(name, null, new Vector3(-4.5f, 0f, layer == 10 ? 0f : 24f));
        GameObject cells = Ui.Node("Cells", grid.transform, Vector3.zero);
        cells.layer = layer;
        return cells.transform;
    }

    /// <summary>
    /// For i below 3 the labels go under "TeamA", otherwise under "TeamB". Each team node is
    /// created on first need and found by name after that, and `i % 3` picks the label name. For
    /// example, i = 4 gives TeamB/Killed.
    /// </summary>
    static Text[] Stats(Transform panel)
    {
        Text[] texts = new Text[6];
        string[] names = { "Total", "Killed", "Dead" };
        for (int i = 0; i < 6; i++)
        {
            Transform team = panel.Find(i < 3 ? "TeamA" : "TeamB") ?? Ui.Rect(i < 3 ? "TeamA" : "TeamB", panel).transform;
            texts[i] = Ui.Label(names[i % 3], team, "0");
        }
        return texts;
    }
}
