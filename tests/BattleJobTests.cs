/*
 * Runs whole battle scenarios through the Game and Host harness. Each test starts a run with
 * Game.Start, opens a mode with Game.Level or Game.Sandbox, places units, and drives input with
 * Game.Do command strings such as click, tap, wait and axis. Game.WaitFor polls a condition while
 * the game advances, up to the given number of seconds, and returns whether the condition was met.
 * Units are found by team and name prefix, and pooled objects by exact clone name under the pool
 * manager. Distances are mostly compared flat, so unit heights do not matter, and most scenarios
 * end by requiring Host.Errors to be empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Every test begins with Game.Start, so none relies on objects left by another. The restarts with
/// Game.SaveDir are the only points where earlier progress is expected to carry over.
/// </summary>
public class BattleJobTests
{
    /// <summary>
    /// Gives the distance without height. The parameter a is a copy, so lifting it to b's y leaves
    /// the caller's vector unchanged and only the x and z gap remains: (0,5,0) to (3,0,4) gives 5.
    /// </summary>
    internal static float Flat(Vector3 a, Vector3 b)
    {
        a.y = b.y;
        return Vector3.Distance(a, b);
    }

    /// <summary>
    /// Picks the first unit of the team whose object name begins with the prefix, such as Knight
    /// for Knight(Clone). First throws when nothing matches, which fails the test.
    /// </summary>
    internal static NPCBehaviour Unit(NPCTeams team, string name)
    {
        return Game.Units(team).First(u => u.name.StartsWith(name));
    }

    /// <summary>
    /// Reads the numbers in pairs of unit kind, then cell, so Army("GridB", 2, 5, 1, 9) places kind
    /// 2 in cell 5 and kind 1 in cell 9. The arguments must come in pairs, since an odd count reads
    /// past the end of the array.
    /// </summary>
    internal static void Army(string grid, params int[] unitCell)
    {
        for (int i = 0; i < unitCell.Length; i += 2) Game.Place(unitCell[i], grid, unitCell[i + 1]);
    }

    static string Text(string path)
    {
        return Game.Find(path).GetComponent<UnityEngine.UI.Text>().text;
    }

    /// <summary>
    /// Collects active children of the pool root that have exactly this name, such as
    /// Bullet(Clone). The tests treat an inactive clone as back in the pool, which is how a fired
    /// bullet is told apart from a returned one.
    /// </summary>
    static List<GameObject> Pooled(string name)
    {
        List<GameObject> list = new List<GameObject>();
        foreach (Transform t in NPCManager.Instance.PoolManager)
        {
            if (t.gameObject.activeSelf && t.name == name) list.Add(t.gameObject);
        }
        return list;
    }

    /// <summary>
    /// Checks a 16-cell grid laid out row by row: every cell uses one of the two materials and
    /// differs by reference from its right and lower neighbours. The modulo test skips the
    /// right-hand check on the last column, so with 4 columns cell 3 is not compared with cell 4,
    /// which starts the next row.
    /// </summary>
    static void Checkerboard(Transform cells, int columns, Material m1, Material m2)
    {
        Func<int, Material> mat = i => cells.GetChild(i).GetComponent<MeshRenderer>().sharedMaterial;
        Assert.Equal(16, cells.childCount);
        for (int i = 0; i < cells.childCount; i++)
        {
            Assert.True(mat(i) == m1 || mat(i) == m2);
            if (i % columns < columns - 1) Assert.NotSame(mat(i), mat(i + 1));
            if (i + columns < cells.childCount) Assert.NotSame(mat(i), mat(i + columns));
        }
    }

    /// <summary>
    /// Level 2 reads LevelManager.Levels[1], so CurrentLevel counts from 1. Both grids must be
    /// checkerboards and the enemy grid must be hidden. Every entry must spawn an enemy on its cell
    /// with the listed character and upgrade, turned toward the level's LookAt.
    /// </summary>
    [Fact]
    public void LevelBuildsGridsAndSpawnsTheLineUpFacingLookAt()
    {
        Game.Start();
        GameManager.Instance.CurrentLevel = 2;
        Game.Level();
        NPCManager m = NPCManager.Instance;
        Checkerboard(m.ParentA.transform, (int)m.Columns, m.TeamAM1, m.TeamAM2);
        Checkerboard(m.ParentB.transform, (int)m.Columns, m.TeamBM1, m.TeamBM2);
        Assert.False(m.GridB.activeSelf);

        LevelManager.TotalLevels level = LevelManager.Instance.Levels[1];
        List<NPCBehaviour> enemies = Game.Units(NPCTeams.TeamB);
        Assert.Equal(level.Levels.Length, enemies.Count);
        foreach (string entry in level.Levels)
        {
            // Each entry holds three comma-separated integers: a cell in GridB, an index into
            // GameMeta's list, and an upgrade index. For example, "3,1,0" means cell 3, character
            // 1, upgrade 0.
            int[] v = Array.ConvertAll(entry.Split(','), int.Parse);
            Vector3 cell = LevelManager.Instance.GridB.GetChild(v[0]).position;
            // Single fails when no enemy, or more than one, stands within 0.01 of the cell in the
            // flat plane, so two units sharing a cell are caught too.
            NPCBehaviour npc = enemies.Single(u => Flat(u.transform.position, cell) < 0.01f);
            Assert.Equal(GameMeta.GetMetaList()[v[1]].Prefab.name + "(Clone)", npc.name);
            Assert.Equal(v[1], npc.CharacterId);
            Assert.Equal(v[2], npc.UpgradeId);
            Assert.True(npc.Levels[v[2]] != null);
            // Height is dropped from the look direction, so only the heading is compared, within
            // one degree; the entry string serves as the failure message.
            Vector3 look = level.LookAt.position - npc.transform.position;
            look.y = 0f;
            Assert.True(Vector3.Angle(npc.transform.forward, look) < 1f, entry);
        }
    }

    /// <summary>
    /// Picking unit button #1 and tapping cell 6 twice must leave a single unit, so a second tap on
    /// an occupied cell adds nothing. After the Team button, grid A's cells are hidden and the
    /// tapped enemy goes on layer 11.
    /// </summary>
    [Fact]
    public void TapPlacesTheChosenUnitOncePerCellForTheSwitchedTeam()
    {
        Game.Start();
        Game.Sandbox();
        Transform cellA = NPCManager.Instance.ParentA.transform.GetChild(6);
        Transform cellB = NPCManager.Instance.ParentB.transform.GetChild(6);
        Game.Do("click Canvas/Army/NormalUnits/#1", "tap GridA 6", "tap GridA 6");
        NPCBehaviour ours = Assert.Single(Game.Units(NPCTeams.TeamA));
        Assert.Equal(1, ours.CharacterId);
        Assert.True(Flat(ours.transform.position, cellA.position) < 0.01f);
        Assert.False(cellB.gameObject.activeInHierarchy);

        Game.Do("click Canvas/Army/Team", "tap GridB 6");
        NPCBehaviour theirs = Assert.Single(Game.Units(NPCTeams.TeamB));
        Assert.Equal(1, theirs.CharacterId);
        Assert.Equal(11, theirs.gameObject.layer);
        Assert.True(Flat(theirs.transform.position, cellB.position) < 0.01f);
        Assert.False(cellA.gameObject.activeInHierarchy);
        // Team A still has only its first unit, so the tap on grid B went to team B alone.
        Assert.Single(Game.Units(NPCTeams.TeamA));
    }

    /// <summary>
    /// With only team A filled, Play must not start the battle and instead shows a pop-up that
    /// reaches full size by 1.3 seconds after the click and shrinks to zero by 3.3. With both sides
    /// filled, Play starts the battle: NormalGameplay stops and FightGameplay plays, the grids, HUD
    /// and army panel go away, the moving camera takes over and the team counts are shown.
    /// </summary>
    [Fact]
    public void PlayPopsUpWhileASideIsEmptyElseStartsTheBattle()
    {
        Game.Start();
        Game.Sandbox();
        NPCManager m = NPCManager.Instance;
        Transform popUp = m.info.PopUp.transform;
        Game.Place(0, "GridA", 5);
        // At 0.3 seconds in, the pop-up must be mid-grow, with its x scale between 0.1 and 1.
        Game.Do("click Canvas/Army/Play", "wait 0.3");
        Assert.False(GameManager.Instance.BattleStarted);
        Assert.Equal(m.info.Text, Text("Canvas/PopUp/Text"));
        Assert.InRange(popUp.localScale.x, 0.1f, 1f);
        Game.Do("wait 1");
        Assert.Equal(1f, popUp.localScale.x, 3);
        Game.Do("wait 2");
        Assert.Equal(0f, popUp.localScale.x, 3);

        // MoveOut and MoveIn must each bring the moving panel onto the Out or In marker within
        // half a second.
        Game.Do("click Canvas/MoveOut", "wait 0.5");
        Assert.True(Vector3.Distance(m.info.Out.transform.position, m.info.MovingPanel.transform.position) < 0.01f);
        Game.Do("click Canvas/MoveIn", "wait 0.5");
        Assert.True(Vector3.Distance(m.info.In.transform.position, m.info.MovingPanel.transform.position) < 0.01f);

        // Adds two enemies against the one unit placed earlier, so the battle labels read 1 and 2.
        Army("GridB", 2, 5, 1, 9);
        Game.Do("click Canvas/Army/Play");
        Assert.True(GameManager.Instance.BattleStarted);
        Assert.DoesNotContain(Game.Units(NPCTeams.TeamA).Concat(Game.Units(NPCTeams.TeamB)), u => u.GetStateMachine().State == NPCStates.Idle);
        Assert.False(m.NormalGameplay.isPlaying);
        Assert.True(m.FightGameplay.isPlaying);
        Assert.False(m.GridA.activeSelf || m.GridB.activeSelf || m.HudSystem.activeSelf);
        Assert.Null(Game.Find("Canvas/Army"));
        Assert.False(m.Cam.enabled);
        Assert.True(m.CamMove.enabled);
        Assert.Equal("1", Text("Canvas/Battle/TeamA"));
        Assert.Equal("2", Text("Canvas/Battle/TeamB"));
    }

    /// <summary>
    /// Plays a full mixed battle and records, at each poll, facts that hold only for a moment.
    /// These are whether the knight ever retreated, every RetreatPoint the knight and tank used,
    /// the kamikaze's state when the first Ray appears, and where the tank started and ended its
    /// first retreat.
    /// </summary>
    [Fact]
    public void MixedBattleEndsWithEachTypeFightingItsWay()
    {
        Game.Start();
        Game.Sandbox();
        Army("GridA", 0, 5, 1, 4, 1, 8, 2, 9, 3, 6, 7, 1);
        Army("GridB", 6, 2, 4, 13, 5, 8, 0, 4);
        NPCBehaviour knight = Unit(NPCTeams.TeamA, "Knight");
        NPCBehaviour tank = Unit(NPCTeams.TeamA, "Tank");
        NPCStateManager knightState = knight.GetStateMachine();
        NPCStateManager tankState = tank.GetStateMachine();
        NPCStateManager kamikazeState = Unit(NPCTeams.TeamB, "Kamikaze").GetStateMachine();
        // Keeps the behaviour-type components so their RetreatPoint can still be read at each
        // poll.
        NPCBehaviourType[] movers = { knight.GetBehaviouType(), tank.GetBehaviouType() };
        HashSet<GameObject> points = new HashSet<GameObject>();
        bool knightRetreated = false;
        NPCStates? kamikazeAtShot = null;
        Vector3? from = null, facing = null, to = null;

        Game.Do("click Canvas/Army/Play");
        bool ended = Game.WaitFor(() =>
        {
            // The null test comes first, so once the knight compares equal to null its state is no
            // longer read.
            knightRetreated |= knight != null && knightState.State == NPCStates.Retreat;
            foreach (NPCBehaviourType t in movers)
            {
                if (t != null && t.RetreatPoint != null) points.Add(t.RetreatPoint.gameObject);
            }
            // Captured only once, at the first poll where a Ray(Clone) is active in the pool.
            if (kamikazeAtShot == null && Pooled("Ray(Clone)").Count > 0) kamikazeAtShot = kamikazeState.State;
            // The first entry into Retreat records the start position and facing. The first later
            // poll outside Retreat records the end point, so only the first retreat counts.
            if (tank != null && from == null && tankState.State == NPCStates.Retreat)
            {
                from = tank.transform.position;
                facing = tank.transform.forward;
            }
            else if (tank != null && from != null && to == null && tankState.State != NPCStates.Retreat)
            {
                to = tank.transform.position;
            }
            return Game.Find("Canvas/Won") != null;
        }, 40f);
        // Three more seconds let post-battle code run before the error log is checked.
        Game.Do("wait 3");

        Assert.True(ended);
        Assert.Empty(Host.Errors);
        Assert.True(knightRetreated);
        Assert.NotEmpty(points);
        // Every retreat point seen must be destroyed by the end; comparing with == null lets a
        // destroyed object count as null.
        Assert.All(points, p => Assert.True(p == null));
        Assert.Equal(NPCStates.Dead, kamikazeAtShot);
        Assert.True(to != null, "the tank never finished a retreat");
        // A negative dot product between the move and the starting facing means the tank backed
        // away: facing (0,0,1) with a move from z 4 to z 1 gives -3.
        Assert.True(Vector3.Dot(to.Value - from.Value, facing.Value) < 0f, "tank retreated from " + from + " to " + to + " facing " + facing);
    }

    /// <summary>
    /// Follows one archer shot. The first pooled bullet must target the swordsman and appear along
    /// with a spark. It must close more than half a unit in one frame, go inactive within two
    /// seconds, and take exactly the archer's Damage off the target's health.
    /// </summary>
    [Fact]
    public void ArcherBulletsComeFromThePoolFlyAndHurtTheTarget()
    {
        Game.Start();
        Game.Sandbox();
        Game.Place(1, "GridA", 5);
        Game.Place(0, "GridB", 7);
        NPCBehaviour archer = Unit(NPCTeams.TeamA, "Archer");
        NPCBehaviour target = Unit(NPCTeams.TeamB, "Swordsman");
        Game.Do("click Canvas/Army/Play");
        NPCProjectileBullet bullet = null;
        // The assignment inside the lambda keeps the bullet that was found, for the checks below.
        Assert.True(Game.WaitFor(() => (bullet = Pooled("Bullet(Clone)").Select(b => b.GetComponent<NPCProjectileBullet>()).FirstOrDefault()) != null, 10f));
        Assert.NotEmpty(Pooled("Spark(Clone)"));
        Assert.Same(target.gameObject, bullet.targetObject);
        float health = target.Health;
        float gap = Vector3.Distance(bullet.transform.position, target.transform.position);
        Host.Frame();
        Assert.True(Vector3.Distance(bullet.transform.position, target.transform.position) < gap - 0.5f);
        Assert.True(Game.WaitFor(() => !bullet.gameObject.activeSelf, 2f));
        Assert.Equal(health - archer.Damage, target.Health);
    }

    /// <summary>
    /// Kills four team B units, assuming Game.Units lists them in placement order, and checks what
    /// each leaves behind. Unit 0 plays Death and sinks, unit 1 is replaced by a Ragdoll with its
    /// own renderers off, unit 2 leaves a Wreck, and unit 3 drops its thrown child with a
    /// Rigidbody. The objects of units 0, 2 and 3 must vanish about 8 seconds after death.
    /// </summary>
    [Fact]
    public void EachDeathLeavesItsRemainsAndTheDeadVanish()
    {
        Game.Start();
        Game.Sandbox();
        Army("GridA", 7, 5, 7, 9, 3, 4, 3, 8, 1, 1, 1, 13);
        Army("GridB", 0, 4, 1, 8, 2, 5, 3, 9);
        List<NPCBehaviour> units = Game.Units(NPCTeams.TeamB);
        GameObject[] bodies = units.Select(u => u.gameObject).ToArray();
        Animator swordsman = units[0].GetComponentInChildren<Animator>();
        GameObject turret = units[3].GetBehaviouType().ChildThrowing;
        // Zero means not yet seen; a real time is positive, because frames have passed before
        // anything can die.
        float[] died = new float[4], gone = new float[4];
        Vector3[] at = new Vector3[4];
        float swordsmanY = 0f;

        Game.Do("click Canvas/Army/Play");
        Game.WaitFor(() =>
        {
            for (int i = 0; i < 4; i++)
            {
                // A unit's component compares equal to null before its GameObject does, so the
                // death and the removal of the body are timed separately.
                if (died[i] == 0f && units[i] == null)
                {
                    died[i] = Time.time;
                    at[i] = bodies[i].transform.position;
                    Assert.DoesNotContain(bodies[i], Game.Units(NPCTeams.TeamB).Select(u => u.gameObject));
                    // At the moment of death, the team B list and counter must already agree.
                    Assert.Equal(NPCManager.Instance.TeamB_NPC.Count, NPCManager.Instance.TeamBCount);
                }
                if (died[i] > 0f && gone[i] == 0f && bodies[i] == null) gone[i] = Time.time;
            }
            // The swordsman's height is sampled once, 4 seconds after death, to show that it sank
            // more than 1 unit.
            if (died[0] > 0f && swordsmanY == 0f && Time.time > died[0] + 4f) swordsmanY = bodies[0].transform.position.y;
            // Within 0.1 seconds of death, the ragdoll must already stand where unit 1 died.
            if (died[1] > 0f && Time.time < died[1] + 0.1f)
            {
                GameObject ragdoll = GameObject.Find("Ragdoll(Clone)");
                Assert.True(Flat(ragdoll.transform.position, at[1]) < 0.01f);
                Assert.All(bodies[1].GetComponentsInChildren<Renderer>(), r => Assert.False(r.enabled));
            }
            if (died[2] > 0f && Time.time < died[2] + 0.1f) Assert.True(Flat(GameObject.Find("Wreck(Clone)").transform.position, at[2]) < 0.01f);
            // Unit 1's body is not required to vanish, so the wait stops once bodies 0, 2 and 3
            // are gone, or after 30 seconds.
            return gone[0] > 0f && gone[2] > 0f && gone[3] > 0f;
        }, 30f);

        Assert.Empty(Host.Errors);
        Assert.All(died, t => Assert.True(t > 0f));
        Assert.True(swordsman.GetCurrentAnimatorStateInfo(0).IsName("Death"));
        Assert.True(swordsmanY < at[0].y - 1f);
        GameObject limp = GameObject.Find("Ragdoll(Clone)");
        Assert.All(limp.GetComponentsInChildren<Collider>(), c => Assert.False(c.enabled));
        Assert.Null(limp.GetComponent<ConstantForce>());
        Assert.Null(turret.transform.parent);
        Assert.NotNull(turret.GetComponent<Rigidbody>());
        Assert.True(turret.transform.position.y < at[3].y);
        // Each vanishing must come 7.8 to 8.3 seconds after the death it follows.
        foreach (int i in new[] { 0, 2, 3 }) Assert.InRange(gone[i] - died[i], 7.8f, 8.3f);
    }

    /// <summary>
    /// First loses level 1 with a single unit and checks the six totals shown. It then restarts on
    /// the same save and wins with a larger army. The win must drop time scale to 0.2 with the camm
    /// camera, restore normal time within 5 seconds, show the Won screen and step to level 2.
    /// </summary>
    [Fact]
    public void LevelLossShowsTotalsAndAWinSlowsTimeThenAdvances()
    {
        Game.Start();
        Game.Level();
        Game.Place(0, "GridA", 5);
        List<NPCBehaviour> enemies = Game.Units(NPCTeams.TeamB);
        Game.Do("click Canvas/Army/Play");
        Assert.True(Game.WaitFor(() => Game.Find("Canvas/Lost") != null, 30f));
        NPCManager m = NPCManager.Instance;
        string killed = enemies.Count(u => u == null).ToString();
        // Team A: 1 placed, as many killed as enemies gone, 1 dead. Team B: all enemies placed, 1
        // killed, and as many dead as team A killed.
        Assert.Equal(new[] { "1", killed, "1", enemies.Count.ToString(), "1", killed },
            new[] { m.FailGameTotalTeamA, m.FailGameKilledTeamA, m.FailGameDeadTeamA, m.FailGameTotalTeamB, m.FailGameKilledTeamB, m.FailGameDeadTeamB }.Select(t => t.text));
        Assert.Equal(1, GameManager.Instance.CurrentLevel);

        Game.Start(Game.SaveDir);
        Game.Level();
        Army("GridA", 7, 9, 1, 4, 1, 8, 0, 7, 0, 11);
        Game.Do("click Canvas/Army/Play");
        Assert.True(Game.WaitFor(() => Time.timeScale < 1f, 40f));
        // Read again after the restart, so the checks look at the manager of the new run.
        m = NPCManager.Instance;
        Assert.Equal(0.2f, Time.timeScale);
        Assert.True(m.camm.activeSelf);
        Assert.False(m.CamMove.gameObject.activeSelf);
        Assert.True(Game.WaitFor(() => Time.timeScale == 1f, 5f));
        Assert.False(m.camm.activeSelf);
        Assert.True(m.CamMove.gameObject.activeSelf);
        Assert.True(Game.WaitFor(() => Game.Find("Canvas/Won") != null, 2f));
        Assert.Equal(2, GameManager.Instance.CurrentLevel);
        Assert.Empty(Host.Errors);
    }

    /// <summary>
    /// Starts a sandbox with one unit per side in cell 5 and plays to the Won screen. It then waits
    /// 3 more seconds, requires no errors and returns the winner text.
    /// </summary>
    static string SandboxDuel(int ours, int theirs)
    {
        Game.Start();
        Game.Sandbox();
        Game.Place(ours, "GridA", 5);
        Game.Place(theirs, "GridB", 5);
        Game.Do("click Canvas/Army/Play");
        Assert.True(Game.WaitFor(() => Game.Find("Canvas/Won") != null, 40f));
        Game.Do("wait 3");
        Assert.Empty(Host.Errors);
        return NPCManager.Instance.SandBoxWinText.text;
    }

    /// <summary>
    /// Expects the text for a team A win, then a team B win, then a draw between equal units. The
    /// first win pays 10 gems, which must still be there after a restart on the same save.
    /// </summary>
    [Fact]
    public void SandboxNamesTheWinnerOrDrawAndPaysTenGems()
    {
        Assert.Equal("我方队伍胜利", SandboxDuel(7, 6));
        Assert.Equal(10, SaveData.Instance.Gems);
        Game.Start(Game.SaveDir);
        Assert.Equal(10, SaveData.Instance.Gems);
        Assert.Equal("敌方队伍胜利", SandboxDuel(0, 7));
        Assert.Equal("平局", SandboxDuel(5, 5));
    }

    /// <summary>
    /// Checks the camera in stages. After Play it eases toward StartPos with a strictly shrinking
    /// gap, under 1 unit after 1.5 seconds. Input axes then push it forward and left, and every
    /// sampled position must stay inside the limits with no shake. Once the giant drops below 400
    /// health, shaking must begin within 0.6 seconds and move the camera over 0.1 in one frame.
    /// </summary>
    [Fact]
    public void CameraEasesInMovesInsideLimitsAndShakesOnGiantHit()
    {
        Game.Start();
        Game.Sandbox();
        Game.Place(7, "GridA", 0);
        Game.Place(7, "GridB", 15);
        NPCBehaviour giant = Unit(NPCTeams.TeamB, "Giant");
        CameraMovement cam = NPCManager.Instance.CamMove;
        Transform self = cam.transform;
        Game.Do("click Canvas/Army/Play");
        List<float> gaps = new List<float>();
        Game.WaitFor(() => { gaps.Add(Vector3.Distance(self.position, cam.StartPos.position)); return false; }, 1.5f);

        // A high speed makes one second of input enough to reach the lower y limit and the left x
        // limit.
        cam.MoveSpeed = 40f;
        Vector3 start = self.position;
        List<Vector3> path = new List<Vector3>();
        bool early = false;
        Func<bool> move = () =>
        {
            path.Add(self.position);
            early |= cam.shaketrue;
            return false;
        };
        Game.Do("axis \"Vertical 1\" 1");
        Game.WaitFor(move, 1f);
        Vector3 ahead = self.position;
        Game.Do("axis \"Vertical 1\" 0", "axis \"Horizontal 1\" -1");
        Game.WaitFor(move, 1f);
        Game.Do("axis \"Horizontal 1\" 0");
        Game.WaitFor(move, 1f);
        Vector3 aside = self.position;

        bool hit = Game.WaitFor(() => giant.Health < 400f, 10f);
        bool shaking = Game.WaitFor(() => cam.shaketrue, 0.6f);
        List<Vector3> shake = new List<Vector3>();
        Game.WaitFor(() => { shake.Add(self.position); return false; }, 0.5f);

        for (int i = 1; i < gaps.Count; i++) Assert.True(gaps[i] < gaps[i - 1]);
        Assert.True(gaps[gaps.Count - 1] < 1f);
        Assert.True(ahead.z > start.z + 5f);
        Assert.All(path, p => Assert.True(p.x >= cam.xMinLimit && p.x <= cam.xMaxLimit && p.y >= cam.yMinLimit && p.y <= cam.yMaxLimit && p.z >= cam.zMinLimit && p.z <= cam.zMaxLimit, p.ToString()));
        Assert.Equal(cam.yMinLimit, ahead.y, 3);
        Assert.Equal(cam.xMinLimit, aside.x, 3);
        Assert.False(early);
        Assert.True(hit && shaking);
        // Zip pairs each sampled position with the next, so the largest step between frames must
        // exceed 0.1.
        Assert.True(shake.Zip(shake.Skip(1), Vector3.Distance).Max() > 0.1f, "the camera did not move while shaking");
    }

    /// <summary>
    /// Runs two scenarios. In the first, the plane must land on the ship's LandingPoint and take
    /// off again within DelayBetweenNextFly. After the ship dies, the plane must stay in the air,
    /// visible and listed. In the second, the plane fires at once, is killed, and the bullets it
    /// already fired must stay active.
    /// </summary>
    [Fact]
    public void PlaneTakesOffAfterParkingAndStaysInAirWhenShipDies()
    {
        Game.Start();
        Game.Sandbox();
        Game.Place(4, "GridA", 0);
        Game.Place(7, "GridB", 15);
        NPCBehaviour ship = Unit(NPCTeams.TeamA, "Ship");
        NPCBehaviour plane = Unit(NPCTeams.TeamA, "Plane");
        NPCStateManager state = plane.GetStateMachine();
        float delay = ship.GetComponentInChildren<PlaneParking>().DelayBetweenNextFly;
        Game.Do("click Canvas/Army/Play");
        Assert.True(Game.WaitFor(() => state.State == NPCStates.FlyDown, 20f));
        Assert.True(Flat(plane.transform.position, plane.GetBehaviouType().LandingPoint.position) < 0.3f);
        float landed = Time.time;
        Assert.True(Game.WaitFor(() => state.State != NPCStates.FlyDown, delay + 1f));
        // The 1-second margin only bounds the wait; the real limit is 0.1 seconds past the delay.
        Assert.True(Time.time - landed <= delay + 0.1f);

        ship.ReceiveDamage(ship.Health);
        Game.Do("wait 0.1");
        Assert.True(ship == null);
        Assert.Equal(AirForceTier.StayInAir, plane.GetBehaviouType().Tier);
        Assert.True(plane.Rend.enabled);
        Assert.Contains(plane, Game.Units(NPCTeams.TeamA));
        Assert.Empty(Host.Errors);

        Game.Start();
        Game.Sandbox();
        Game.Place(4, "GridA", 0);
        Game.Place(0, "GridB", 15);
        plane = Unit(NPCTeams.TeamA, "Plane");
        // Zero delays let the plane attack as soon as it has a target.
        plane.MinDelay = plane.MaxDelay = 0f;
        Game.Do("wait 2", "click Canvas/Army/Play");
        Assert.True(Game.WaitFor(() => plane.TargetAI_T != null, 5f));
        // Counts the active pooled bullets that carry the plane's damage value, taken as the
        // plane's shots.
        Func<int> shots = () => Pooled("Bullet(Clone)").Count(b => b.GetComponent<NPCProjectileBullet>().BulletDamage == plane.Damage);
        int fired = shots();
        Assert.True(fired > 0);
        plane.ReceiveDamage(plane.Health);
        Host.Frame();
        Assert.True(plane == null);
        Assert.Equal(fired, shots());
    }

    /// <summary>
    /// Game.Start alone sets up four units. Within 3 seconds all must be attacking and losing
    /// health without moving, while the battle flag stays unset.
    /// </summary>
    [Fact]
    public void MenuBattleStartsByItselfAndFightsInPlace()
    {
        Game.Start();
        List<NPCBehaviour> units = Game.Units(NPCTeams.TeamA).Concat(Game.Units(NPCTeams.TeamB)).ToList();
        Vector3[] places = units.Select(u => u.transform.position).ToArray();
        float[] health = units.Select(u => u.Health).ToArray();
        Assert.Equal(4, units.Count);
        Game.Do("wait 3");
        for (int i = 0; i < units.Count; i++)
        {
            Assert.Equal(NPCStates.Attack, units[i].GetStateMachine().State);
            Assert.True(units[i].Health < health[i]);
            Assert.True(Vector3.Distance(places[i], units[i].transform.position) < 0.01f);
        }
        Assert.False(GameManager.Instance.BattleStarted);
        Assert.Empty(Host.Errors);
    }
}
