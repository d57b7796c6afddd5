/*
 * Keeps the live roster of both teams, steps their movement on each physics tick during battle,
 * answers nearest-enemy queries, and runs the start and end of a battle, including its result
 * screens. NPCs join through AddToNPCList and leave through RemoveFromNPCList. Each team is held
 * in two lists at matching indices plus a counter. StartBattle needs at least one unit on each
 * side and records the starting totals; EndBattle later subtracts the current counts from them to
 * show kills and deaths. PopUpInfo drives a message popup and a sliding panel with LeanTween.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
/// <summary>
/// Popup and panel set in the Inspector; the panel slides between the In and Out anchor objects.
/// </summary>
[System.Serializable]
public class PopUpInfo
{
    [Header("PopUpInfo")]
    public GameObject PopUp;
    public string Text;
    [Header("InOutInfo")]
    public GameObject Out;
    public GameObject In;
    public GameObject MovingPanel;

    /// <summary>
    /// Overwrites Text with a fixed message and writes it into the popup's first child Text. It
    /// then grows the popup to full size over 1 s with a bounce, and schedules the shrink at once.
    /// </summary>
    public void ScaleUp(float time)
    {
        Debug.Log("this.Text-----------------------------" + Text);
        this.PopUp.SetActive(true);
        this.Text = "请添加我方队伍";
        LeanTween.scale(this.PopUp.GetComponent<RectTransform>(), Vector3.one, 1f).setEase(LeanTweenType.easeOutBounce);
        this.PopUp.transform.GetChild(0).GetComponent<Text>().text = this.Text;
        this.DeScale(time);
    }
    public void DeScale(float time)
    {
        // The shrink starts after time seconds and lasts 1 s. With time 2 from StartBattle, the
        // popup finishes growing at 1 s, holds, and is gone at 3 s.
        LeanTween.scale(this.PopUp.GetComponent<RectTransform>(), Vector3.zero, 1f).setDelay(time);
    }

    public void MoveOut()
    {
        // Both moves tween to the anchor's world position over 0.25 s, so the anchors can sit
        // anywhere in the hierarchy.
        LeanTween.move(this.MovingPanel, this.Out.transform.position, 0.25f).setEase(LeanTweenType.easeInOutBack);
    }
    public void MoveIn()
    {
        LeanTween.move(this.MovingPanel, this.In.transform.position, 0.25f).setEase(LeanTweenType.easeInOutBack);
    }

}
public class NPCManager : MonoBehaviour
{
    #region Singleton Region
   /// <summary>
   /// When true, Start skips grid and level setup and starts the battle by itself.
   /// </summary>
   public bool forMainMenu;
    public GameObject offsetPoint;
    public static NPCManager Instance { get; private set; }
    #endregion

    public Transform PoolManager;

    /// <summary>
    /// TeamA_NPC and TeamA_NPCManager hold the same units at matching indices, and TeamACount
    /// mirrors their length; team B keeps the same rule. FixedUpdate loops over the counters, so
    /// all three must change together.
    /// </summary>
    public List<NPCs> TeamA_NPC;
    public List<NPCs> TeamB_NPC;
    public List<NPCStateManager> TeamA_NPCManager;
    public List<NPCStateManager> TeamB_NPCManager;
    public NPCMaterials[] TeamAMaterials;
    public NPCMaterials[] TeamBMaterials;
    public int TeamACount;
    public int TeamBCount;
    public ActiveDeactiveBattleStarted Reference;
    public GameObject GridA;
    public GameObject GridB;
    public GameObject BattleCompleted;
    public GameObject BattleLoose;
    public GameObject camm;
    public GameObject Pause;

    /// <summary>
    /// Unit counts taken when the battle starts. EndBattle subtracts the current counts from these
    /// to get kills and deaths.
    /// </summary>
    public int TeamATotal;
    public int TeamBTotal;

    public Text CompleteGameTotalTeamA;
    public Text CompleteGameKilledTeamA;
    public Text CompleteGameDeadTeamA;

    public Text CompleteGameTotalTeamB;
    public Text CompleteGameKilledTeamB;
    public Text CompleteGameDeadTeamB;


    public Text FailGameTotalTeamA;
    public Text FailGameKilledTeamA;
    public Text FailGameDeadTeamA;

    public Text FailGameTotalTeamB;
    public Text FailGameKilledTeamB;
    public Text FailGameDeadTeamB;
    public Text SandBoxWinText;

    public GameObject Play;
    public AudioSource Source;
    public AudioSource NormalGameplay;
    public AudioSource FightGameplay;
    /// <summary>
    /// Live unit counters. They are written when the battle starts and each time EndBattle is
    /// called.
    /// </summary>
    public Text CurrentTeamA;
    public Text CurrentTeamB;
    public PopUpInfo info;
    public GameObject HudSystem;
    public AudioClip[] MeleeClips;
    public PlacementCamera Cam;
    public CameraMovement CamMove;
    public Transform Center;
    [Header("Dead")]
    public GameObject Qabar;
    public GameObject[] BloodSplat;
    public bool debug;
    [Space(5)]
    [Header("Grid Cell Info")]
    public float Rows;
    public float Columns;
    public float CellOffset;
    public float CellOffsetZ;

    public GameObject Cell;
    public Material TeamAM1;
    public Material TeamAM2;
    public Material TeamBM1;
    public Material TeamBM2;

    public GameObject ParentA;
    public GameObject ParentB;

    #region DelegateRegion
    /// <summary>
    /// Pairs an NPC type with the material used for it.
    /// </summary>
    [System.Serializable]
    public class NPCMaterials
    {
        public NPCTypes Type;
        public Material NPCMaterial;
    }

    #endregion
   
    void Awake()
    {
        // Unity ignores targetFrameRate while vSync is on, so vSync is switched off for the 300
        // cap to take effect.
        Application.targetFrameRate = 300;
        QualitySettings.vSyncCount = 0;
        // Only the first instance becomes the singleton. Later instances keep running but cannot
        // be reached through Instance.
        if (Instance == null)
        {
            Instance = this;
        }
    }
    private void Start()
    {
        // In a main-menu scene, the battle starts through Invoke after 0.5 s. Invoke finds the
        // method by its name, so a rename of StartBattleForMainMenu must be matched there.
        if (!forMainMenu)
        {
            GameManager.Instance.BattleStarted = false;
            // Both grids are built only when both grid objects are assigned. Outside sandbox mode
            // the team B grid is hidden, and team B comes from LevelManager's layout.
            // LevelManager.Instance is ready here because every Awake in a scene runs before any
            // Start.
            if (GridA != null && GridB != null)
            {
                GenerateGrid(ParentA.transform, true, TeamAM1, TeamAM2);
                GenerateGrid(ParentB.transform, true, TeamBM1, TeamBM2);
            }
            if (!GameManager.Instance.Sandbox)
                GridB.SetActive(false);
            if (!GameManager.Instance.Sandbox)
            {
                LevelManager.Instance.InstantiateLevel();
            }
        }
        else
            Invoke("StartBattleForMainMenu", 0.5f);

    }
    

    private void FixedUpdate()
    {
        // Units do not move by themselves. Their movement step runs here, once per physics tick,
        // and only while a battle is on.
        if(GameManager.Instance.BattleStarted)
        {
            for(int i=0;i<TeamACount;i++)
            {
                TeamA_NPC[i].AI.GetNPCMovement().FixedUpdateMe();
            }
            for (int i = 0; i < TeamBCount; i++)
            {
                TeamB_NPC[i].AI.GetNPCMovement().FixedUpdateMe();
            }
        }
    }
    /// <summary>
    /// This method will be used by NPCs when they spawn in game.This method will add NPCs in their TeamList
    /// </summary>
    /// <param name="Team"></param>
    /// <param name="AI"></param>
    /// <param name="Self"></param>
    public void AddToNPCList(NPCTeams Team,NPCBehaviour AI,Transform Self)
    {
        // The NPCStateManager is taken from the same object as Self, so the new unit gets the same
        // index in both of its team's lists.
        if(IsPlayerNPC(Team))
        {
            TeamA_NPCManager.Add(Self.GetComponent<NPCStateManager>());
            TeamA_NPC.Add(new NPCs(AI,Self));
            TeamACount++;
        }
        else
        {
            TeamB_NPCManager.Add(Self.GetComponent<NPCStateManager>());
            TeamB_NPC.Add(new NPCs(AI, Self));
            TeamBCount++;
        }
    }

    /// <summary>
    /// This method will be used by NPCs when they Die in game.This method will remove NPCs from their TeamList
    /// </summary>
    /// <param name="Team"></param>
    /// <param name="AI"></param>
    /// <param name="Self"></param>
    public void RemoveFromNPCList(NPCTeams Team, NPCBehaviour AI, Transform Self)
    {
        // Matches on AI.ID and removes the same index from both lists, so they stay aligned. If no
        // unit matches, nothing changes.
        if (IsPlayerNPC(Team))
        {
            for (int i = 0; i < TeamA_NPC.Count; i++)
            {
                if (TeamA_NPC[i].AI.ID.Equals(AI.ID))
                {
                    TeamA_NPCManager.Remove(TeamA_NPCManager[i]);
                    TeamA_NPC.Remove(TeamA_NPC[i]);
                    TeamACount--;
                }
            }

        }
        else
        {
            for (int i = 0; i < TeamB_NPC.Count; i++)
            {
                if (TeamB_NPC[i].AI.ID.Equals(AI.ID))
                {
                    TeamB_NPCManager.Remove(TeamB_NPCManager[i]);
                    TeamB_NPC.Remove(TeamB_NPC[i]);
                    TeamBCount--;
                }
            }
        }
    }

    /// <summary>
    /// Team is the attacker's own team: a team A attacker searches team B, and the other way round.
    /// The result is the closest target, or null when the opposing list is empty or holds only
    /// destroyed transforms.
    /// </summary>
    public Transform FindNearestNPC(NPCTeams Team, Transform Attacker_T, NPCBehaviour Attacker_NPC,bool GetFromCurrentAttackers)
    {

        Vector3 CurrentPos = Attacker_T.position;
        Transform TargetTypeObj;

        if (IsPlayerNPC(Team))
        {
            TargetTypeObj = SearchForTargetNPC(TeamA_NPC,TeamB_NPC, CurrentPos,Attacker_NPC);
        }
        else
        {
            TargetTypeObj = SearchForTargetNPC(TeamB_NPC,TeamA_NPC, CurrentPos,Attacker_NPC);
        }
        return TargetTypeObj;

    }

    /// <summary>
    /// Compares squared distances, which rank targets the same way as real distances without a
    /// square root. A target replaces the current best only when it is strictly closer, so between
    /// two at equal distance the earlier one in the list wins. Each time a closer target is found,
    /// the attacker's target fields are overwritten and AssignAttacker is called, so the attacker
    /// can be assigned to several targets in turn before the closest one is settled.
    /// </summary>
    Transform SearchForTargetNPC(List<NPCs> Attackers, List<NPCs> Targets_POI, Vector3 CurrentPos, NPCBehaviour Attacker_NPC)
    {
        Transform TargetTypeObj = null;
        float BestTarget = Mathf.Infinity;
        
        for (int k = 0; k < Attackers.Count + 1; k++)
        {
            for (int i = 0; i < Targets_POI.Count; i++)
            {
                
                // Unity's overloaded null check also catches destroyed transforms that are still
                // held in the list.
                if (Targets_POI[i].AITransform != null)
                {
                    float dist = (Targets_POI[i].AITransform.position - CurrentPos).sqrMagnitude;
                    
                    NPCBehaviour TargetAI = Targets_POI[i].AI;

                    if (debug)
                    {
                        print((TargetAI != null ? "True " + dist + " Dsqr " + BestTarget + " Closet distance " + this.GetAttackersCount(TargetAI) + " Attacker count " + k + " cycle " + Attacker_NPC.GetInstanceID() : "False"));
                    }
                    if (dist < BestTarget)
                    {
                        BestTarget = dist;
                        if (debug)
                        {
                            print("Assigning Target " + Attacker_NPC.GetInstanceID());
                        }
                        TargetTypeObj = Targets_POI[i].AITransform;
                        Attacker_NPC.TargetAI_B = TargetAI;
                        Attacker_NPC.TargetAI_T = Targets_POI[i].AITransform;
                        Attacker_NPC.AssignAttacker(TargetTypeObj,TargetAI);
                    }
                }
            }
        }
        return TargetTypeObj;
    }

    int GetAttackersCount(NPCBehaviour TargetAI)
    {
        return TargetAI.CurrentAttackers;
    }

    public bool IsPlayerNPC(NPCTeams Team)
    {
        return Team.Equals(NPCTeams.TeamA);
    }

    public AudioClip GetRandomClip()
    {
        // Random.Range with integers excludes its upper bound, so any index from 0 to Length minus
        // 1 can be picked.
        return this.MeleeClips[UnityEngine.Random.Range(0, this.MeleeClips.Length)];
    }

    public void StartBattle()
    {
        // Both sides need at least one unit. Otherwise no state changes and the popup shows for 2
        // seconds.
        if (TeamA_NPCManager.Count != 0 && TeamB_NPCManager.Count != 0)
        {
            CurrentTeamA.text = TeamACount.ToString();
            CurrentTeamB.text = TeamBCount.ToString();

            for (int i = 0; i < TeamA_NPCManager.Count; i++)
            {
                TeamA_NPCManager[i].StartBattle();
            }
            for (int i = 0; i < TeamB_NPCManager.Count; i++)
            {
                TeamB_NPCManager[i].StartBattle();
            }
            GameManager.Instance.BattleStarted = true;
            this.NormalGameplay.Stop();
            this.FightGameplay.Play();
            // Placement ends here. The grids hide, and the placement camera is disabled with its
            // panel made invisible and click-through. The free-moving camera takes over.
            this.GridA.SetActive(false);
            if (this.GridB != null)
            {
                this.GridB.SetActive(false);
            }
            this.Pause.SetActive(true);
            this.Reference.HideBattlePanel(true);
            this.Cam.enabled = false;
            this.CamMove.enabled = true;
            this.Cam.Group.alpha = 0f;
            this.Cam.Group.interactable = false;
            this.Cam.Group.blocksRaycasts = false;


            // Snapshot of the starting team sizes, used by the result screens.
            this.TeamATotal = this.TeamACount;
            this.TeamBTotal = this.TeamBCount;

            GameManager.Instance.isPlacing = false;
            this.HudSystem.SetActive(false);
        }
        else
        {
            this.info.ScaleUp(2f);
        }
    }

    public void MoveOut()
    {
        this.info.MoveOut();
    }

    public void MoveIn()
    {
        this.info.MoveIn();
    }

    public void StartBattleForMainMenu()
    {
        for (int i = 0; i < TeamA_NPCManager.Count; i++)
        {
            TeamA_NPCManager[i].StartBattle();
        }
        for (int i = 0; i < TeamB_NPCManager.Count; i++)
        {
            TeamB_NPCManager[i].StartBattle();
        }
    }
    /// <summary>
    /// The team of trans decides where the action camera points. Outside sandbox, team B reaching
    /// zero is a win and team A reaching zero is a loss; team B is checked first. If neither side
    /// is empty, only the live counters are refreshed. Worked example: with totals A 5 and B 4
    /// ending at A 2 and B 0, team A shows 4 killed and 3 dead, and team B shows the reverse.
    /// </summary>
    public void EndBattle(NPCBehaviour trans)
    {
        

        CurrentTeamA.text = TeamACount.ToString();
        CurrentTeamB.text = TeamBCount.ToString();
        if (!GameManager.Instance.Sandbox)
        {
            if (TeamBCount == 0)
            {
                // The prefab choice is cleared on every outcome that ends the battle.
                GameManager.Instance.Prefab_to_Instantiate = null;
                GameManager.Instance.TaskComplete();

                // The action camera follows trans only when it belongs to the side that ran out of
                // units.
                if (trans.Team == NPCTeams.TeamB)
                {
                   ActivateActionCam(trans.transform);
                 
                }
               

                StartCoroutine(FadeActive(BattleCompleted, 1f));

                CompleteGameTotalTeamA.text = this.TeamATotal.ToString();
                CompleteGameKilledTeamA.text = (this.TeamBTotal - this.TeamBCount).ToString();
                CompleteGameDeadTeamA.text = (this.TeamATotal - this.TeamACount).ToString();

                CompleteGameTotalTeamB.text = this.TeamBTotal.ToString();
                CompleteGameKilledTeamB.text = (this.TeamATotal - this.TeamACount).ToString();
                CompleteGameDeadTeamB.text = (this.TeamBTotal - this.TeamBCount).ToString();
            }
            else if (TeamACount == 0)
            {
                GameManager.Instance.Prefab_to_Instantiate = null;
                GameManager.Instance.GameLoose(1);
                if (trans.Team == NPCTeams.TeamA)
                {
                    ActivateActionCam(trans.transform);
                }

                 StartCoroutine(FadeActive(BattleLoose, 1f));
                FailGameTotalTeamA.text = this.TeamATotal.ToString();
                FailGameKilledTeamA.text = (this.TeamBTotal - this.TeamBCount).ToString();
                FailGameDeadTeamA.text = (this.TeamATotal - this.TeamACount).ToString();

                FailGameTotalTeamB.text = this.TeamBTotal.ToString();
                FailGameKilledTeamB.text = (this.TeamATotal - this.TeamACount).ToString();
                FailGameDeadTeamB.text = (this.TeamBTotal - this.TeamBCount).ToString();
            }
        }
        else
        {
            // In sandbox, either side emptying ends the battle as completed and awards 10 gems,
            // whichever side won.
            if (TeamACount == 0 || TeamBCount == 0)
            {
                GameManager.Instance.Prefab_to_Instantiate = null;
                SaveData.Instance.Gems = SaveData.Instance.Gems + 10;
                GameManager.Instance.TaskComplete();
                ActivateActionCam(trans.transform);
                StartCoroutine(FadeActive(BattleCompleted, 1f));

                CompleteGameTotalTeamA.text = this.TeamATotal.ToString();
                CompleteGameKilledTeamA.text = (this.TeamBTotal - this.TeamBCount).ToString();
                CompleteGameDeadTeamA.text = (this.TeamATotal - this.TeamACount).ToString();

                CompleteGameTotalTeamB.text = this.TeamBTotal.ToString();
                CompleteGameKilledTeamB.text = (this.TeamATotal - this.TeamACount).ToString();
                CompleteGameDeadTeamB.text = (this.TeamBTotal - this.TeamBCount).ToString();
                // In this branch at least one count is zero, so equal counts mean both sides died
                // out together, which is a draw.
                if (TeamACount == TeamBCount)
                {
                    print("DRAW");
                    SandBoxWinText.text = "平局";
                }
                else if (TeamACount == 0)
                {
                    print("TeamBWin");
                    SandBoxWinText.text = "敌方队伍胜利";
                }
                else if (TeamBCount == 0)
                {
                    print("TEAmAwin");
                    SandBoxWinText.text = "我方队伍胜利";
                }
            }
        }
    }

    /// <summary>
    /// Waits time seconds before activating obj, so the result panel appears after the action
    /// camera starts. EndBattle passes 1 s.
    /// </summary>
    IEnumerator FadeActive(GameObject obj, float time)
    {
        yield return new WaitForSeconds(time);
        obj.SetActive(true);

    }

    /// <summary>
    /// Moves the action camera object onto Target and hands Target to the ActionCamera in its
    /// children.
    /// </summary>
    public void ActivateActionCam(Transform Target)
    {
        this.camm.SetActive(true);
        this.camm.transform.position = Target.position;
        this.camm.GetComponentInChildren<ActionCamera>().SetTarget(Target);

    }
    /// <summary>
    /// Uses the same checkerboard layout as LevelManager's grid: row 0 column 1 gets M1, and row 0
    /// column 0 gets M2. Rows stop once Rows times CellOffset is reached, and columns once Columns
    /// times CellOffsetZ is reached.
    /// </summary>
    void GenerateGrid(Transform ParentObj, bool isPlayer, Material M1, Material M2)
    {
        float PosX = 0;
        float PosY = 0;
        while (PosX < (Rows * CellOffset))
        {
            float PosZ = 0;
            float OffY = 0;


            while (PosZ < (Columns * CellOffsetZ))
            {
                GameObject ToCreateCell = Instantiate(Cell, Vector3.zero, ParentObj.transform.rotation);
                ToCreateCell.tag = ParentObj.tag;
               
                if (((int)PosY  + (int)OffY) % 2 == 1)
                    ToCreateCell.GetComponent<MeshRenderer>().material = M1;
                else
                    ToCreateCell.GetComponent<MeshRenderer>().material = M2;
                ToCreateCell.transform.SetParent(ParentObj);
                ToCreateCell.transform.localPosition = new Vector3(PosX, 0, PosZ);
                ToCreateCell.layer = ParentObj.gameObject.layer;
                ToCreateCell.tag = ParentObj.gameObject.tag;

                // Cells are hidden only while NPCSpawner is placing team A; otherwise they stay
                // visible. Both grids built in Start use this same check.
                if (NPCSpawner.Instance.Placing ==NPCTeams.TeamA)
                {
                    ToCreateCell.SetActive(false);
                }
                
                
                PosZ += CellOffsetZ;
                OffY++;
            }
            PosX += CellOffset;
            PosY++;
        }

    }
}
