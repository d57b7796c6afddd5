/*
 * Drives one battle unit from start to death. InitializeNPCBehaviour must run before any other
 * method, because it fills every component reference they use. It also registers the unit with
 * NPCManager under its team, keeps only the upgrade mesh matching UpgradeId, and starts a
 * background shooting coroutine. After that, the public Idle, Search, Chase, Strafe, Attack and
 * Retreat methods each act once per call and mostly end by asking NPCStateManager for the next
 * state, sharing TargetAI_T/TargetAI_B as the target and several counters that rise 0.1 per call
 * as timers. Ranges are compared against squared distances. The damage methods lower Health and
 * send the unit to Dead, which unregisters it and plays the configured death effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using PathologicalGames;

/// <summary>
/// The side a unit fights for. It is passed to NPCManager when registering, searching and
/// unregistering, and it decides the starting rotation and which team material is applied on death.
/// </summary>
public enum NPCTeams
{
    TeamA,
    TeamB
}
/// <summary>
/// Movement and combat style, read through NPCBehaviourType.Type. Normal alone gets its AttackRange
/// and blood-splat scale from its renderer bounds, and AirWithContinueFire swaps its turn speed
/// between chase and retreat.
/// </summary>
public enum NPCTypes
{
    Normal,
    Cavalry,
    Rangered,
    Air,
    Cars,
    AirContinueFire,
    AirWithStaticFire,
    AirWithContinueFire,
    Exotic,
    /// <summary>
    /// Melee and Ranged are aliases holding the same values as Normal and Rangered, so a check
    /// against either name matches the same units.
    /// </summary>
    Melee = Normal,
    Ranged = Rangered,
    Ships,
}
/// <summary>
/// Every component listed here is fetched with GetComponent in InitializeNPCBehaviour, so these
/// attributes make sure each lookup finds one. bl_Hud is fetched there too, and AttributesSetter is
/// fetched for TeamB units, but neither is required here.
/// </summary>
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(NPCBehaviourType))]
[RequireComponent(typeof(NPCEvents))]
[RequireComponent(typeof(NPCWeapon))]
[RequireComponent(typeof(NPCAnimator))]
[RequireComponent(typeof(NPCMovement))]
[RequireComponent(typeof(NPCStateManager))]
public class NPCBehaviour : MonoBehaviour
{

    [Header("MainMenu")]
    public bool IsForMainMenu;
    [Header("NPC Attributes")]
    public int ID;
    public NPCTeams Team;
    public AudioClip Clip;
    /// <summary>
    /// Index into GameMeta.GetMetaList() picking the team materials given to ragdolls and
    /// replacement objects on death.
    /// </summary>
    public int CharacterId;
    /// <summary>
    /// Only the Levels child whose name parses to this number survives initialisation. The value is
    /// also copied to the HUD.
    /// </summary>
    public int UpgradeId;
    /// <summary>
    /// Its bounds size sets AttackRange and the blood-splat scale for Normal units, so Normal units
    /// need it assigned.
    /// </summary>
    public SkinnedMeshRenderer Rend;
    [Range(0.1f, 100)]
    public float Offset;
    /// <summary>
    /// Count kept beside NPCAttackers. AssignAttacker adds one, RemoveAttacker and the null cleanup
    /// each take one away (the cleanup never goes below zero), and every retreat resets it to zero.
    /// </summary>
    public int CurrentAttackers;
    /// <summary>
    /// Units currently aimed at this one. Entries whose AI has been destroyed are pruned by
    /// RefreshAttackersList.
    /// </summary>
    public List<NPCs> NPCAttackers;
    /// <summary>
    /// Attack timer that rises 0.1 per attack call. Starting it at AttackDelay lets the first
    /// in-range, facing call fire at once.
    /// </summary>
    public float AttackTime;
    /// <summary>
    /// Last squared distance from DistanceToTarget, not the plain distance.
    /// </summary>
    public float distanceToTarget;
    /// <summary>
    /// Last dot product of forward and target direction from LookAtTarget: 1 means straight ahead,
    /// 0 to the side, -1 behind.
    /// </summary>
    public float angleToTarget;
    [HideInInspector]
    public BoxCollider boxCol;
    [Header("Base Attributes")]
    public float Health = 100f;
    public float Damage = 100f;
    [Header("Attack Attributes")]
    [Range(0, 5000)]
    public float AttackRange = 50f;
    [Range(0, 5000)]
    public float StrafeRange = 50f;
    public int MaxAttackers = 3;
    /// <summary>
    /// Minimum dot product before an attack step runs. A value of 0.5 lets the unit attack once the
    /// target is within about 60 degrees of its forward.
    /// </summary>
    public float AttackerAngle = 0.5f;
    [Tooltip("For Air without delay set it to approach to zero")]
    public float AttackDelay = 2f;
    /// <summary>
    /// Idle timer that rises 0.1 per Idle call. Starting at 0.5, the first Idle call moves on
    /// straight away, and later waits take about five calls.
    /// </summary>
    public float IdleTime = 0.5f;
    /// <summary>
    /// Multiplied by Time.deltaTime as the yaw lerp factor. Mathf.Lerp clamps that factor to 1, so
    /// a large product snaps the unit to the target yaw in one call.
    /// </summary>
    public float lookAtSpeed = 200f;
    [Header("AI Attributes")]
    public Transform TargetAI_T;
    /// <summary>
    /// Behaviour of the same target. Chase, strafe and attack fall back to Search while it is null,
    /// and Dead removes this unit from its attackers.
    /// </summary>
    public NPCBehaviour TargetAI_B;
    private NPCStateManager NPC_State;
    private NPCAnimator NPC_Anim;
    private NPCMovement NPC_Mover;
    private NPCWeapon NPC_Weapon;
    private NPCEvents NPC_Events;
    private NPCBehaviourType NPC_BehaviourType;
    public float SearchDelay;
    private bool pauseRoutine;
    [Header("Updrage Mesh")]
    public GameObject[] Levels;
    [Header("Ships Attribute")]
    public List<NPCBehaviour> PlaneStoppingPoint;
    /// <summary>
    /// Transform used for all distance and facing math. It is set while registering with
    /// NPCManager.
    /// </summary>
    private Transform Self;
    private AudioSource Source;
    /// <summary>
    /// MoveSpeed captured at start. Chase and Fly restore it after Strafe has lowered the movement
    /// speed.
    /// </summary>
    private float speed;
    /// <summary>
    /// Half of the starting MoveSpeed, used while strafing; for example, a MoveSpeed of 6 gives 3.
    /// </summary>
    private float strafespeed;
    private bl_Hud HUD;
    /// <summary>
    /// Limit for the car retreat timer, equal to AttackDelay + 2.
    /// </summary>
    private float retreatdelay;
    /// <summary>
    /// Car retreat timer. It rises 0.1 per in-range, facing car attack call and is not reset by
    /// shooting.
    /// </summary>
    private float retreatdelaycounter;
    /// <summary>
    /// Renderers of active children gathered at start; a ragdoll death hides them.
    /// </summary>
    private List<SkinnedMeshRenderer> skin_mesh;
    private List<MeshRenderer> mesh_renderer;
    private float scale;
    /// <summary>
    /// Handle for the StartShooting loop so Dead and DeadAir can stop it.
    /// </summary>
    private Coroutine shootingRoutine;
    private bool updateTargetBool = true;
    /// <summary>
    /// Scale given to blood splats in ReceiveDamage, computed at start for Normal units.
    /// </summary>
    private Vector3 ScaleNew = new Vector3();
    /// <summary>
    /// When false, AttackRangedExotic still animates, resets its timer and runs FilterKamikaze, but
    /// does not fire the weapon itself.
    /// </summary>
    public bool autocallAttack = true;
    [Range(0.1f, 2f)]
    public float MinDelay = 0.1f;
    [Range(2f, 5f)]
    public float MaxDelay = 2f;
    //INIT METHOD
    public void InitializeNPCBehaviour()
    {
        // GetComponentsInChildren writes into existing lists, so both are created before the
        // lookups below.
        skin_mesh = new List<SkinnedMeshRenderer>();
        mesh_renderer = new List<MeshRenderer>();
        // Deactivating unused upgrade meshes before the renderer lists are collected keeps them
        // out of those lists. GetComponentsInChildren skips inactive objects, and the Destroy
        // calls below take effect only at the end of the frame.
        SwapingMeshForUpgrade();
        HUD = GetComponent<bl_Hud>();
        NPC_State = GetComponent < NPCStateManager>();
        NPC_Anim = GetComponent<NPCAnimator>();
        NPC_Mover = GetComponent<NPCMovement>();
        NPC_Weapon = GetComponent<NPCWeapon>();
        // The weapon gets a reference back to this unit. Weapon, animator and mover are set up
        // here before any state method can use them.
        NPC_Weapon.Init(this);
        NPC_Anim.Init();
        NPC_Mover.Init();
        ID = GetInstanceID();
        NPC_Events = GetComponent<NPCEvents>();
        NPC_BehaviourType = GetComponent<NPCBehaviourType>();
        // Caches Self and registers the unit with NPCManager under its Team. Dead, DeadAir and
        // RemoveNPC undo this registration.
        ChangeLookAtTargetAccordingToObjectAndAssigning(gameObject);
        DeleteExtraUpgradeMesh();
        RotationAccordingToTeamType();
        Source = GetComponent<AudioSource>();
        // The speeds and retreatdelay are derived once here. For example, MoveSpeed 6 and
        // AttackDelay 2 give speed 6, strafespeed 3 and retreatdelay 4.
        speed = NPC_Mover.MoveSpeed;
        strafespeed = NPC_Mover.MoveSpeed / 2;
        retreatdelay = AttackDelay + 2;
        // Collected after the upgrade meshes were deactivated, so only the kept level's renderers
        // are included.
        GetComponentsInChildren<SkinnedMeshRenderer>(skin_mesh);
        GetComponentsInChildren<MeshRenderer>(mesh_renderer);
        HUD.HudInfo.m_Target = transform;
        HUD.HudInfo.m_UpgradeNumber = UpgradeId;

        // Only Normal units take AttackRange from their mesh. The result is a squared length,
        // which matches the squared distance from DistanceToTarget.
        if (NPC_BehaviourType.Type == NPCTypes.Normal)
        {
            AttackRange = Rend.bounds.size.sqrMagnitude - Offset;
        }
        // Lets the first attack call that is in range and facing fire immediately instead of
        // waiting a full delay.
        AttackTime = AttackDelay;
        if (NPC_BehaviourType.Type == NPCTypes.Normal)
        {
            // Bounds length divided by 6.4 scales blood splats in x and z only. For example,
            // bounds (2,4,2) have length about 4.90, giving roughly (0.77, 1, 0.77).
            scale = Rend.bounds.size.magnitude;
            scale /= 6.4f;
            ScaleNew = new Vector3(scale, 1, scale);
        }
        // The handle is kept so Dead and DeadAir can stop the shooting loop.
        shootingRoutine = StartCoroutine(StartShooting());
    }
    //SWAPING MESHES
    private void DeleteExtraUpgradeMesh()
    {
        // Repeats the test from SwapingMeshForUpgrade and removes the deactivated meshes for good.
        // int.Parse throws if a non-null entry's name is not a whole number.
        for (int k = 0; k < Levels.Length; k++)
        {
            if (Levels[k] != null)
            {
                if (UpgradeId != int.Parse(Levels[k].name))
                {
                    Destroy(Levels[k]);
                }
            }
        }
    }
    private void SwapingMeshForUpgrade()
    {
        // Same match as DeleteExtraUpgradeMesh, but it only hides the meshes, and it runs first so
        // the removal is already visible this frame.
        for (int k = 0; k < Levels.Length; k++)
        {
            if (Levels[k] != null)
            {
                if (UpgradeId != int.Parse(Levels[k].name))
                {
                    Levels[k].SetActive(false);
                }
            }
        }
    }
    //ASSIGNING
    private void ChangeLookAtTargetAccordingToObjectAndAssigning(GameObject NewLookAtObject)
    {
        // Self becomes the transform of the object passed in; the only call passes this unit's own
        // gameObject.
        Self = NewLookAtObject.GetComponent<Transform>();
        NPCManager.Instance.AddToNPCList(Team, this, Self);
    }
    //ROTATION
    private void RotationAccordingToTeamType()
    {
        // TeamA faces world forward. TeamB turns 180 degrees unless
        // AttributesSetter.ChangeRotation is true, in which case the rotation is left as it is.
        switch (Team)
        {
            case NPCTeams.TeamA:
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                break;
            case NPCTeams.TeamB:
                // TeamB units therefore need an AttributesSetter on the same object, or this
                // lookup returns null.
                if (!GetComponent<AttributesSetter>().ChangeRotation)
                {
                    transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
                }
                break;
        }
    }
    //NPC MANAGER CLASSES
    public NPCBehaviourType GetBehaviouType()
    {
        return NPC_BehaviourType;
    }
    public NPCStateManager GetStateMachine()
    {
        return NPC_State;
    }
    public NPCAnimator GetAnimator()
    {
        return NPC_Anim;
    }
    public NPCMovement GetNPCMovement()
    {
        return NPC_Mover;
    }


    //SEARCH ROUTINE
    #region SEARCH ROUTINE
    public void Fly()
    {
        // moveUptime rises 0.1 per call. Once it reaches NPCBehaviourType.moveUpTime it resets and
        // the unit goes Idle; for example, a moveUpTime of 1 takes about ten calls.
        moveUptime += 0.1f;

        // Restores full speed in case a strafe lowered it, and marks the unit airborne on every
        // call.
        NPC_Mover.MoveSpeed = speed;
        NPC_Mover.StartMovement(TargetAI_T, false, true, false);
        NPC_BehaviourType.InAir = true;
        if (moveUptime >= NPC_BehaviourType.moveUpTime)
        {
            moveUptime = 0;
            NPC_State.ChangeNPCState(NPCStates.Idle);
        }
    }
    public void FlyDown()
    {
        // Marks the unit grounded at once. It does not change state itself.
        NPC_Mover.StartMovement(TargetAI_T, false, false, true);
        NPC_BehaviourType.InAir = false;
    }
    private float moveUptime;
    private float moveDowntime;

    public void Idle()
    {
        // In battle, Idle forgets the current target so the following Search starts fresh.
        if (!IsForMainMenu)
        {
            TargetAI_T = null;
            TargetAI_B = null;
        }
        NPC_Anim.UpdateAnimator(NPC_Anim.IdleState);
        NPC_State.ChangeNPCState(NPCStates.Idle);
        // With the default starting IdleTime of 0.5, the first call already reaches the threshold;
        // after the reset it takes about five calls.
        IdleTime += 0.1F;
        if (IdleTime >= 0.5)
        {
            IdleTime = 0;
            if (!IsForMainMenu)
                NPC_State.ChangeNPCState(NPCStates.Search);
            else
            {
                // In the main menu the target is never cleared, so a preset TargetAI_B sends the
                // unit straight to Attack.
                if (TargetAI_B == null)
                {
                    NPC_State.ChangeNPCState(NPCStates.Idle);
                }
                else
                {
                    NPC_State.ChangeNPCState(NPCStates.Attack);
                }
            }
        }
    }
    private void RefreshAttackersList()
    {
        // Both targets are dropped along with every attacker entry whose AI is null. Destroyed
        // Unity objects compare equal to null, so dead attackers are removed too.
        TargetAI_T = null;
        TargetAI_B = null;
        for (int k = 0; k < NPCAttackers.Count; k++)
        {
            if (NPCAttackers[k].AI == null)
            {
                NPCAttackers.RemoveAt(k);
                // Stepping k back re-checks the entry that shifted into slot k, so consecutive
                // dead entries are not skipped.
                k--;
                DecreaseAttacker();
            }
        }
    }
    private void DecreaseAttacker()
    {
        // Keeps CurrentAttackers from going below zero.
        if (CurrentAttackers <= 0)
        {
            CurrentAttackers = 0;
        }
        else
        {
            CurrentAttackers--;
        }
    }
    private bool LookForTarget()
    {
        TargetAI_T = null;
        TargetAI_B = null;
        // The last argument is true exactly when at least one unit is already attacking this one.
        if (NPCAttackers.Count == 0)
        {
            TargetAI_T = NPCManager.Instance.FindNearestNPC(Team, Self, this, false);
        }
        else
        {
            TargetAI_T = NPCManager.Instance.FindNearestNPC(Team, Self, this, true);
        }
        // Only TargetAI_T is filled here. TargetAI_B stays null, and the chase and strafe methods
        // go back to Search while it is null.
        if (TargetAI_T != null)
        {
            return true;
        }
        return false;
    }

    public void SearchExotic()
    {
        // ClearAttackerList runs after the event and nulls both targets, so the lookup below
        // starts from no target.
        NPC_Events.OnStartSearching.Invoke();
        ClearAttackerList();
        if (TargetAI_B == null)
        {
            NPC_Anim.UpdateAnimator(NPC_Anim.IdleState);
            // Finding nothing stops movement and sends the unit to Idle; finding a target starts
            // movement toward it and switches to Chase.
            if (!LookForTarget())
            {
                NPC_Mover.StopMovement();
                NPC_State.ChangeNPCState(NPCStates.Idle);
            }
            else
            {
                NPC_Mover.StartMovement(TargetAI_T, true, false, false);
                NPC_State.ChangeNPCState(NPCStates.Chase);
            }
        }
        else
        {
            NPC_Mover.StartMovement(TargetAI_T, true, false, false);
            NPC_State.ChangeNPCState(NPCStates.Chase);
        }
    }
    public void SearchAirExotic()
    {
        // Unlike SearchExotic, finding nothing here changes no state and leaves movement as it is,
        // so the unit stays in Search.
        NPC_Events.OnStartSearching.Invoke();
        ClearAttackerList();
        if (TargetAI_B == null)
        {
            NPC_Anim.UpdateAnimator(NPC_Anim.IdleState);
            if (LookForTarget())
            {
                NPC_Mover.StartMovement(TargetAI_T, true, false, false);
                NPC_State.ChangeNPCState(NPCStates.Chase);
            }
        }
        else
        {
            NPC_Mover.StartMovement(TargetAI_T, true, false, false);
            NPC_State.ChangeNPCState(NPCStates.Chase);
        }
    }
    #endregion
    //CHASE ROUTINE
    #region CHASE ROUTINE
    public void ChaseExotic()
    {
        pauseRoutine = true;
        updateTargetBool = true;
        // Out of range, the unit keeps chasing at full speed with the chase animation. In range,
        // it stops and switches to Attack. Both checks compare squared distance with AttackRange.
        if (TargetAI_B != null)
        {
            if (DistanceToTarget() > AttackRange && TargetAI_B != null)
            {
                NPC_Mover.MoveSpeed = speed;
                NPC_Anim.UpdateAnimator(NPC_Anim.ChaseState);
                NPC_State.ChangeNPCState(NPCStates.Chase);
            }
            else if (DistanceToTarget() <= AttackRange && TargetAI_B != null)
            {
                NPC_Mover.StopMovement();
                NPC_State.ChangeNPCState(NPCStates.Attack);
            }

            else if (TargetAI_B == null)
            {
                NPC_Mover.StopMovement();
                NPC_State.ChangeNPCState(NPCStates.Search);
            }
        }
        else
        {
            // Losing the target stops movement and shows the idle animation before searching
            // again.
            NPC_Mover.StopMovement();
            NPC_Anim.UpdateAnimator(NPC_Anim.IdleState);
            NPC_State.ChangeNPCState(NPCStates.Search);
        }
    }
    public void ChaseCavalry()
    {
        pauseRoutine = true;
        updateTargetBool = true;
        if (TargetAI_B != null)
        {
            // Unlike ChaseExotic, entering range does not stop movement, so the unit keeps moving
            // into its attack.
            if (DistanceToTarget() > AttackRange && TargetAI_B != null)
            {
                NPC_Mover.MoveSpeed = speed;
                NPC_Anim.UpdateAnimator(NPC_Anim.ChaseState);
                NPC_State.ChangeNPCState(NPCStates.Chase);
            }
            else if (DistanceToTarget() <= AttackRange && TargetAI_B != null)
            {
                NPC_State.ChangeNPCState(NPCStates.Attack);
            }

            else if (TargetAI_B == null)
            {
                NPC_Mover.StopMovement();
                NPC_State.ChangeNPCState(NPCStates.Search);
            }
        }
        else
        {
            NPC_Mover.StopMovement();
            NPC_State.ChangeNPCState(NPCStates.Search);
        }
    }
    public void ChaseAirExotic()
    {
        pauseRoutine = true;
        updateTargetBool = true;
        if (TargetAI_B != null)
        {
            // Air units switch to Strafe rather than Attack once within StrafeRange; AttackRange
            // is checked later by StrafeAirExotic.
            if (DistanceToTarget() > StrafeRange && TargetAI_B != null)
            {
                // AirWithContinueFire units turn at AttackRotateSpeed while chasing. The retreat
                // methods put rotatespeed back.
                if (NPC_BehaviourType.Type == NPCTypes.AirWithContinueFire)
                {
                    NPC_Mover.RotateSpeed = NPC_BehaviourType.AttackRotateSpeed;
                }
                NPC_Mover.MoveSpeed = speed;
                NPC_Anim.UpdateAnimator(NPC_Anim.ChaseState);
                NPC_State.ChangeNPCState(NPCStates.Chase);
            }
            else if (DistanceToTarget() <= StrafeRange && TargetAI_B != null)
            {
                NPC_State.ChangeNPCState(NPCStates.Strafe);
            }

            else if (TargetAI_B == null)
            {
                NPC_Mover.StopMovement();
                NPC_State.ChangeNPCState(NPCStates.Search);
            }
        }
        else
        {
            NPC_Mover.StopMovement();
            NPC_State.ChangeNPCState(NPCStates.Search);
        }
    }
    public void ChaseCarsExotic()
    {
        if (TargetAI_B != null)
        {
            // Same switch as ChaseCavalry, going to Attack in range without stopping movement.
            if (DistanceToTarget() > AttackRange && TargetAI_B != null)
            {
                NPC_Mover.MoveSpeed = speed;
                NPC_Anim.UpdateAnimator(NPC_Anim.ChaseState);
                NPC_State.ChangeNPCState(NPCStates.Chase);
            }
            else if (DistanceToTarget() <= AttackRange && TargetAI_B != null)
            {
                NPC_State.ChangeNPCState(NPCStates.Attack);
            }

            else if (TargetAI_B == null)
            {
                NPC_Mover.StopMovement();
                NPC_State.ChangeNPCState(NPCStates.Search);
            }
        }
        else
        {
            NPC_Mover.StopMovement();
            NPC_State.ChangeNPCState(NPCStates.Search);
        }
    }
    private Vector3 directionToTarget;
    private float DistanceToTarget()
    {
        // Returns the squared distance, so it must only be compared with squared ranges such as
        // AttackRange and StrafeRange. A target offset by (3,0,4) gives 25; with no target at all
        // it returns 0.
        if (TargetAI_T != null || TargetAI_B != null)
        {
            directionToTarget = TargetAI_T.position - Self.position;
            distanceToTarget = (directionToTarget).sqrMagnitude;
            return distanceToTarget;
        }
        return 0;
    }

    #endregion
    //STRAFE ROUTINE
    #region STRAFE ROUTINE
    public void StrafeExotic()
    {
        if (TargetAI_B != null)
        {
            // Moves at strafespeed with the strafe animation until within AttackRange, then stops
            // and attacks.
            if (DistanceToTarget() > AttackRange && TargetAI_B != null)
            {
                NPC_Mover.MoveSpeed = strafespeed;
                NPC_Anim.UpdateAnimator(NPC_Anim.StrafeState);
                NPC_State.ChangeNPCState(NPCStates.Strafe);
            }
            else if (DistanceToTarget() <= AttackRange && TargetAI_B != null)
            {
                NPC_Mover.StopMovement();
                NPC_State.ChangeNPCState(NPCStates.Attack);
            }

            else if (TargetAI_B == null)
            {
                NPC_Mover.StopMovement();
                NPC_State.ChangeNPCState(NPCStates.Search);
            }
        }
        else
        {
            NPC_Mover.StopMovement();
            NPC_State.ChangeNPCState(NPCStates.Search);
        }
    }
    public void StrafeAirExotic()
    {
        if (TargetAI_B != null)
        {
            // Like StrafeExotic, but switching to Attack does not stop movement.
            if (DistanceToTarget() > AttackRange && TargetAI_B != null)
            {
                NPC_Mover.MoveSpeed = strafespeed;
                NPC_Anim.UpdateAnimator(NPC_Anim.StrafeState);
                NPC_State.ChangeNPCState(NPCStates.Strafe);
            }
            else if (DistanceToTarget() <= AttackRange && TargetAI_B != null)
            {
                NPC_State.ChangeNPCState(NPCStates.Attack);
            }

            else if (TargetAI_B == null)
            {
                NPC_Mover.StopMovement();
                NPC_State.ChangeNPCState(NPCStates.Search);
            }
        }
        else
        {
            NPC_Mover.StopMovement();
            NPC_State.ChangeNPCState(NPCStates.Search);
        }
    }
    #endregion
    //ATTACK ROUTINE
    #region ATTACK ROUTINE
    private float LookAtTarget()
    {
        // Turns only the yaw toward the target by lerping Euler y with Time.deltaTime *
        // lookAtSpeed, keeping x and z. It then returns the dot product of forward and the
        // normalised target direction, which the attack methods compare with AttackerAngle.
        Quaternion NewRotation = Quaternion.LookRotation(TargetAI_T.position - (Self.position));
        float T = Mathf.Lerp(Self.rotation.eulerAngles.y, NewRotation.eulerAngles.y, Time.deltaTime * lookAtSpeed);
        Self.rotation = Quaternion.Euler(new Vector3(Self.rotation.eulerAngles.x, T, Self.rotation.eulerAngles.z));
        Vector3 TargetDir = (TargetAI_T.position - Self.position).normalized;
        angleToTarget = Vector3.Dot(TargetDir, Self.forward);
        return angleToTarget;
    }
    public void AttackExotic()
    {
        // Out of range, the unit chases again. In range but not facing the target, it only turns.
        // Once facing, AttackTime rises 0.1 per call and the unit fires when AttackTime reaches
        // AttackDelay. Losing TargetAI_B stops the unit and sends it back to Search.
        if (TargetAI_T != null)
        {
            NPC_Events.OnStartAttacking.Invoke();
            pauseRoutine = false;
            updateTargetBool = false;
            if (DistanceToTarget() <= AttackRange)
            {
                if (LookAtTarget() > AttackerAngle)
                {
                    if (TargetAI_T != null && TargetAI_B != null)
                    {
                        AttackTime += 0.1f;
                        if (AttackTime >= AttackDelay)
                        {
                            // Random.Range with ints excludes the upper bound, so this picks 1 or
                            // 2 with equal chance.
                            switch (Random.Range(1, 3))
                            {
                                case 1:
                                    // A new attack animation starts only if the base layer is not
                                    // already in an attack state or the damage state, so a swing
                                    // or hit in progress is not cut off.
                                    if (!NPC_Anim.Anim.GetCurrentAnimatorStateInfo(0).IsName(NPC_Anim.AttackState))
                                    {
                                        if (!NPC_Anim.Anim.GetCurrentAnimatorStateInfo(0).IsName(NPC_Anim.AttackState1))
                                        {
                                            if (!NPC_Anim.Anim.GetCurrentAnimatorStateInfo(0).IsName(NPC_Anim.DamageState))
                                            {
                                                NPC_Anim.UpdateAnimator(NPC_Anim.AttackState);
                                            }
                                        }
                                    }
                                    break;
                                case 2:
                                    if (!NPC_Anim.Anim.GetCurrentAnimatorStateInfo(0).IsName(NPC_Anim.AttackState))
                                    {
                                        if (!NPC_Anim.Anim.GetCurrentAnimatorStateInfo(0).IsName(NPC_Anim.AttackState1))
                                        {
                                            if (!NPC_Anim.Anim.GetCurrentAnimatorStateInfo(0).IsName(NPC_Anim.DamageState))
                                            {
                                                NPC_Anim.UpdateAnimator(NPC_Anim.AttackState1);
                                            }
                                        }
                                    }
                                    break;
                            }
                            // The timer resets and the weapon fires whether or not an animation
                            // was started.
                            AttackTime = 0;
                            NPC_Weapon.Target = TargetAI_T;
                            NPC_Weapon.FireWeapon();
                            if (Clip != null)
                            {
                                // Each shot plays the clip at a random volume between 0.3 and 0.8.
                                Source.volume = Random.Range(0.3F, 0.8F);
                                Source.PlayOneShot(Clip);
                            }
                        }
                    }
                    else
                    {
                        NPC_Mover.StopMovement();
                        NPC_State.ChangeNPCState(NPCStates.Search);
                    }
                }
            }
            else if (DistanceToTarget() > AttackRange)
            {
                NPC_Mover.StartMovement(TargetAI_T, true, false, false);
                NPC_State.ChangeNPCState(NPCStates.Chase);
            }
        }
        else
        {
            NPC_Mover.StopMovement();
            NPC_State.ChangeNPCState(NPCStates.Search);
        }
    }
    public void AttackCavalryExotic()
    {
        if (TargetAI_T != null)
        {
            NPC_Events.OnStartAttacking.Invoke();
            pauseRoutine = false;
            updateTargetBool = false;
            if (DistanceToTarget() <= AttackRange)
            {
                if (LookAtTarget() > AttackerAngle)
                {
                    if (TargetAI_T != null && TargetAI_B != null)
                    {
                        AttackTime += 0.1f;
                        if (AttackTime >= AttackDelay)
                        {
                            AttackTime = 0;
                            NPC_Weapon.Target = TargetAI_T;
                            NPC_Weapon.FireWeapon();
                            if (Clip != null)
                            {
                                Source.PlayOneShot(Clip);
                            }

                            // The retreat point is created once, as a child of this unit at
                            // RetreatPointOffset along its local z. RetreatForwardCavalry later
                            // detaches it and moves toward it.
                            if (NPC_BehaviourType.RetreatPoint == null)
                            {
                                Vector3 RetreatPointLocation = new Vector3(0, 0, NPC_BehaviourType.RetreatPointOffset);
                                NPC_BehaviourType.RetreatPoint = Instantiate(NPCManager.Instance.offsetPoint, Self).transform;
                                NPC_BehaviourType.RetreatPoint.localPosition = RetreatPointLocation;
                            }
                            // Every cavalry shot ends the attack run with a retreat.
                            NPC_State.ChangeNPCState(NPCStates.Retreat);
                        }
                    }
                    else
                    {
                        NPC_Mover.StopMovement();
                        NPC_State.ChangeNPCState(NPCStates.Search);
                    }
                }
            }
            else if (DistanceToTarget() > AttackRange)
            {
                NPC_Mover.StartMovement(TargetAI_T, true, false, false);
                NPC_State.ChangeNPCState(NPCStates.Chase);
            }
        }
        else
        {
            NPC_Mover.StopMovement();
            NPC_State.ChangeNPCState(NPCStates.Search);
        }
    }
    public void AttackRangedExotic()
    {
        if (TargetAI_T != null)
        {
            NPC_Events.OnStartAttacking.Invoke();
            pauseRoutine = false;
            updateTargetBool = false;
            if (DistanceToTarget() <= AttackRange)
            {
                if (LookAtTarget() > AttackerAngle)
                {
                    if (TargetAI_T != null && TargetAI_B != null)
                    {
                        AttackTime += 0.1f;
                        // The attack animation starts once the timer passes 85% of AttackDelay.
                        // With AttackDelay 2 that covers roughly 1.8 to 2.0, so it is requested
                        // again on each of those calls, with no animator-state check, and the shot
                        // comes at 2.0.
                        if ((AttackTime / AttackDelay) > 0.85F)
                        {
                            switch (Random.Range(1, 3))
                            {
                                case 1:
                                    NPC_Anim.UpdateAnimator(NPC_Anim.AttackState);
                                    break;
                                case 2:
                                    NPC_Anim.UpdateAnimator(NPC_Anim.AttackState1);
                                    break;
                            }
                        }
                        if (AttackTime >= AttackDelay)
                        {
                            AttackTime = 0;
                            if (autocallAttack)
                            {
                                NPC_Weapon.FireWeapon();
                            }
                            // Runs after every shot cycle even when autocallAttack skipped firing.
                            FilterKamikaze();
                            if (Clip != null)
                            {
                                Source.PlayOneShot(Clip);
                            }

                        }
                    }
                    else
                    {
                        NPC_Mover.StopMovement();
                        NPC_State.ChangeNPCState(NPCStates.Search);
                    }
                }
            }
            else if (DistanceToTarget() > AttackRange)
            {
                NPC_Mover.StartMovement(TargetAI_T, true, false, false);
                NPC_State.ChangeNPCState(NPCStates.Chase);
            }
        }
        else
        {
            NPC_Mover.StopMovement();
            NPC_State.ChangeNPCState(NPCStates.Search);
        }
    }
    public void AttackAirExotic()
    {
        if (TargetAI_T != null)
        {
            NPC_Events.OnStartAttacking.Invoke();
            pauseRoutine = false;
            updateTargetBool = false;
            if (DistanceToTarget() <= AttackRange)
            {
                if (LookAtTarget() > AttackerAngle)
                {
                    if (TargetAI_T != null && TargetAI_B != null)
                    {
                        AttackTime += 0.1f;
                        // Same early animation window as AttackRangedExotic.
                        if ((AttackTime / AttackDelay) > 0.85F)
                        {
                            switch (Random.Range(1, 3))
                            {
                                case 1:
                                    NPC_Anim.UpdateAnimator(NPC_Anim.AttackState);
                                    break;
                                case 2:
                                    NPC_Anim.UpdateAnimator(NPC_Anim.AttackState1);
                                    break;
                            }
                        }
                        if (AttackTime >= AttackDelay)
                        {
                            AttackTime = 0;
                            NPC_Weapon.FireWeapon();
                            if (Clip != null)
                            {
                                Source.PlayOneShot(Clip);
                            }
                            // Air units go to Retreat straight after each shot.
                            NPC_State.ChangeNPCState(NPCStates.Retreat);
                        }
                    }
                    else
                    {
                        NPC_Mover.StopMovement();
                        NPC_State.ChangeNPCState(NPCStates.Search);
                    }
                }
            }
            else if (DistanceToTarget() > AttackRange)
            {
                NPC_Mover.StartMovement(TargetAI_T, true, false, false);
                NPC_State.ChangeNPCState(NPCStates.Chase);
            }
        }
        else
        {
            NPC_Mover.StopMovement();
            NPC_State.ChangeNPCState(NPCStates.Search);
        }
    }
    public void AttackCarsExotic()
    {
        if (TargetAI_T != null)
        {
            NPC_Events.OnStartAttacking.Invoke();
            pauseRoutine = false;
            updateTargetBool = false;
            if (DistanceToTarget() <= AttackRange)
            {
                if (LookAtTarget() > AttackerAngle)
                {
                    if (TargetAI_T != null && TargetAI_B != null)
                    {
                        AttackTime += 0.1f;
                        // retreatdelaycounter counts separately from AttackTime and is not reset
                        // by a shot. With AttackDelay 2, retreatdelay is 4, so the car fires on
                        // its first call and again about 20 calls later, then retreats at about
                        // the 40th call.
                        retreatdelaycounter += 0.1f;
                        if ((AttackTime / AttackDelay) > 0.85F)
                        {
                            switch (Random.Range(1, 3))
                            {
                                case 1:
                                    NPC_Anim.UpdateAnimator(NPC_Anim.AttackState);
                                    break;
                                case 2:
                                    NPC_Anim.UpdateAnimator(NPC_Anim.AttackState1);
                                    break;
                            }
                        }
                        if (AttackTime >= AttackDelay)
                        {
                            AttackTime = 0;
                            NPC_Weapon.FireWeapon();
                            if (Clip != null)
                            {
                                Source.PlayOneShot(Clip);
                            }
                        }
                        #region Retreat
                        if (retreatdelaycounter >= retreatdelay)
                        {
                            retreatdelaycounter = 0;
                            NPC_State.ChangeNPCState(NPCStates.Retreat);
                        }
                        #endregion
                    }
                    else
                    {
                        NPC_Mover.StopMovement();
                        NPC_State.ChangeNPCState(NPCStates.Search);
                    }
                }
            }
            else if (DistanceToTarget() > AttackRange)
            {
                NPC_Mover.StartMovement(TargetAI_T, true, false, false);
                NPC_State.ChangeNPCState(NPCStates.Chase);
            }
        }
        else
        {
            NPC_Mover.StopMovement();
            NPC_State.ChangeNPCState(NPCStates.Search);
        }
    }
    public void FilterKamikaze()
    {
        // Units of the Kamikaze era go to Dead right after their attack cycle. Other eras are
        // untouched.
        switch (NPC_BehaviourType.Era)
        {
            case NPCEra.Kamikaze:
                NPC_State.ChangeNPCState(NPCStates.Dead);
                break;
        }
    }
    #endregion
    //RETREAT ROUTINE
    #region RETREAT ROUTINE
    public void RetreatForward()
    {
        // RefreshAttackersList nulls the targets and prunes dead entries. Clear then drops every
        // remaining entry, and CurrentAttackers is zeroed to match.
        RefreshAttackersList();
        NPCAttackers.TrimExcess();
        NPCAttackers.Clear();
        CurrentAttackers = 0;
        // cooldown rises 0.1 per call. When it reaches retreatCoolDown (3 takes about 30 calls)
        // the point is destroyed and the unit searches again.
        NPC_BehaviourType.cooldown += 0.1F;
        // The point is made only on the first retreat call, RetreatPointOffset ahead along local
        // z.
        if (NPC_BehaviourType.RetreatPoint == null)
        {
            Vector3 RetreatPointLocation = new Vector3(0, 0, NPC_BehaviourType.RetreatPointOffset);
            NPC_BehaviourType.RetreatPoint = Instantiate(NPCManager.Instance.offsetPoint, Self).transform;
            NPC_BehaviourType.RetreatPoint.localPosition = RetreatPointLocation;
            // Detaching the point fixes it in world space; as a child it would move with the unit
            // and could never be reached.
            NPC_BehaviourType.RetreatPoint.parent = null;
            NPC_Anim.UpdateAnimator(NPC_Anim.ChaseState);
            NPC_Mover.StartMovement(NPC_BehaviourType.RetreatPoint, true, false, false);
            if (NPC_BehaviourType.Type == NPCTypes.AirWithContinueFire)
            {
                NPC_Mover.RotateSpeed = NPC_BehaviourType.rotatespeed;
            }
        }
        if (NPC_BehaviourType.cooldown >= NPC_BehaviourType.retreatCoolDown)
        {
            NPC_BehaviourType.cooldown = 0;
            NPC_State.ChangeNPCState(NPCStates.Search);
            // The offsetPoint prefab must carry a DestroyObject component for this cleanup. The
            // point is then nulled so the next retreat makes a new one.
            NPC_BehaviourType.RetreatPoint.GetComponent<DestroyObject>().DestroyItself();
            NPC_BehaviourType.RetreatPoint = null;
        }
    }
    public void RetreatForwardCavalry()
    {
        RefreshAttackersList();
        NPCAttackers.TrimExcess();
        NPCAttackers.Clear();
        CurrentAttackers = 0;
        NPC_BehaviourType.cooldown += 0.1F;
        // Relies on the point AttackCavalryExotic created. Unlike RetreatForward, this detaches
        // the point and restarts movement toward it on every call, not just the first.
        NPC_BehaviourType.RetreatPoint.parent = null;
        NPC_Anim.UpdateAnimator(NPC_Anim.ChaseState);
        NPC_Mover.StartMovement(NPC_BehaviourType.RetreatPoint, true, false, false);
        if (NPC_BehaviourType.Type == NPCTypes.AirWithContinueFire)
        {
            NPC_Mover.RotateSpeed = NPC_BehaviourType.rotatespeed;
        }
        if (NPC_BehaviourType.cooldown >= NPC_BehaviourType.retreatCoolDown)
        {
            NPC_BehaviourType.cooldown = 0;
            NPC_State.ChangeNPCState(NPCStates.Search);
            NPC_BehaviourType.RetreatPoint.GetComponent<DestroyObject>().DestroyItself();
            NPC_BehaviourType.RetreatPoint = null;
        }
    }
    public void RetreatForwardGoesDown()
    {
        RefreshAttackersList();
        NPCAttackers.TrimExcess();
        NPCAttackers.Clear();
        CurrentAttackers = 0;

        NPC_Anim.UpdateAnimator(NPC_Anim.ChaseState);
        // There is no cooldown here; the unit keeps heading for LandingPoint until it arrives.
        NPC_Mover.StartMovement(NPC_BehaviourType.LandingPoint, true, false, false);
        if (NPC_BehaviourType.Type == NPCTypes.AirWithContinueFire)
        {
            NPC_Mover.RotateSpeed = NPC_BehaviourType.rotatespeed;
        }
        if (NPC_BehaviourType.LandingPoint != null)
        {
            // Arrival ignores height: the unit counts as arrived when x and z are each within 0.2
            // of LandingPoint, and it then switches to FlyDown.
            if (Mathf.Abs(NPC_BehaviourType.LandingPoint.position.x - Self.position.x) < 0.2F)
            {
                if (Mathf.Abs(NPC_BehaviourType.LandingPoint.position.z - Self.position.z) < 0.2F)
                {
                    NPC_State.ChangeNPCState(NPCStates.FlyDown);
                }
            }
        }
    }
    public void RetreatBackward()
    {
        RefreshAttackersList();
        NPCAttackers.TrimExcess();
        NPCAttackers.Clear();
        CurrentAttackers = 0;
        NPC_BehaviourType.cooldown += 0.1F;
        if (NPC_BehaviourType.RetreatPoint == null)
        {
            // Same as RetreatForward, except the point is behind the unit on negative local z and
            // the second StartMovement argument is false.
            Vector3 RetreatPointLocation = new Vector3(0, 0, -NPC_BehaviourType.RetreatPointOffset);
            NPC_BehaviourType.RetreatPoint = Instantiate(NPCManager.Instance.offsetPoint, Self).transform;
            NPC_BehaviourType.RetreatPoint.localPosition = RetreatPointLocation;
            NPC_BehaviourType.RetreatPoint.parent = null;
            NPC_Anim.UpdateAnimator(NPC_Anim.ChaseState);
            NPC_Mover.StartMovement(NPC_BehaviourType.RetreatPoint, false, false, false);
        }
        if (NPC_BehaviourType.cooldown >= NPC_BehaviourType.retreatCoolDown)
        {
            NPC_BehaviourType.cooldown = 0;
            NPC_State.ChangeNPCState(NPCStates.Search);
            NPC_BehaviourType.RetreatPoint.GetComponent<DestroyObject>().DestroyItself();
            NPC_BehaviourType.RetreatPoint = null;
        }
    }
    public void ChangeRetreatType()
    {
        // Sets the air tier to StayInAir, stops every coroutine running on NPCStateManager, then
        // starts it again through StartBattle.
        NPC_BehaviourType.Tier = AirForceTier.StayInAir;
        NPC_State.StopAllCoroutines();
        NPC_State.StartBattle();
    }
    #endregion
    //RECEIVE DAMAGE
    #region RECIEVE DAMAGE
    public void ReceiveDamage(float DamageAmount)
    {
        NPC_Events.OnRecieveDamage.Invoke();
        // A unit already at zero health goes straight to Dead without taking the hit again.
        if (Health <= 0)
        {
            NPC_State.ChangeNPCState(NPCStates.Dead);
            return;
        }
        // Damage equal to the remaining health kills. Health 50 with DamageAmount 50 leaves 0,
        // which is not above 0, so the else branch runs; with DamageAmount 30, Health becomes 20.
        if (Health - DamageAmount > 0)
        {

            if (NPC_BehaviourType.EffectPoint != null)
            {
                // The blood effect comes from the Projectiles pool at EffectPoint and is returned
                // to the pool after 0.5 seconds.
                Transform BloodReserve = PoolManager.Pools["Projectiles"].Spawn(NPC_BehaviourType.BloodEffect, NPC_BehaviourType.EffectPoint.transform.position, NPC_BehaviourType.BloodEffect.transform.rotation);
                PoolManager.Pools["Projectiles"].Despawn(BloodReserve, 0.5f);
            }


            Health = Health - DamageAmount;
            // The splat and damage animation play only when the animator is not already reacting
            // or attacking. Hits during a swing still lower health.
            if (!NPC_Anim.Anim.GetCurrentAnimatorStateInfo(0).IsName(NPC_Anim.DamageState))
            {
                if (!NPC_Anim.Anim.GetCurrentAnimatorStateInfo(0).IsName(NPC_Anim.AttackState))
                {
                    if (!NPC_Anim.Anim.GetCurrentAnimatorStateInfo(0).IsName(NPC_Anim.AttackState1))
                    {
                        // Random.Range with ints excludes the upper bound, so any splat in
                        // BloodSplat can be chosen.
                        Transform BloodReserves =
                            PoolManager.Pools["Projectiles"].Spawn(NPCManager.Instance.BloodSplat[Random.Range(0, NPCManager.Instance.BloodSplat.Length)],
                            transform.position,
                            Quaternion.identity);
                        BloodReserves.localScale = ScaleNew;
                        NPC_Anim.UpdateAnimator(NPC_Anim.DamageState);
                    }
                }
            }
        }
        else
        {
            Health = 0;
            NPC_State.ChangeNPCState(NPCStates.Dead);
        }
    }
    private IEnumerator ChangeAfterDelay()
    {
        yield return new WaitForSecondsRealtime(0.25f);
        NPC_Mover.StartMovement(TargetAI_T, true, false, false);
        NPC_State.PauseResumeStateMachine(true);
        Destroy(GetComponent<Rigidbody>());
        changedAfterDelay = true;
    }
    private bool changedAfterDelay = false;
    public bool DontShoot = false;
    public void ReceiveDamageDragon(float DamageAmount)
    {
        // Same health rules as ReceiveDamage, but this always plays the damage animation and
        // spawns no ground splat.
        NPC_Events.OnRecieveDamage.Invoke();
        if (Health <= 0)
        {
            NPC_State.ChangeNPCState(NPCStates.Dead);
            return;
        }
        if (Health - DamageAmount > 0)
        {
            if (NPC_BehaviourType.EffectPoint != null)
            {
                if (NPC_BehaviourType.BloodEffect != null)
                {
                    Transform BloodReserve =
                        PoolManager.Pools["Projectiles"].Spawn(NPC_BehaviourType.BloodEffect,
                        NPC_BehaviourType.EffectPoint.transform.position,
                        NPC_BehaviourType.BloodEffect.transform.rotation);
                    PoolManager.Pools["Projectiles"].Despawn(BloodReserve, 0.5f);
                }

                // AirWithStaticFire units also show a hit particle, returned to the pool after one
                // second.
                if (NPC_BehaviourType.Type == NPCTypes.AirWithStaticFire)
                {
                    Transform HitEffectReserved =
                      PoolManager.Pools["Projectiles"].Spawn(NPC_BehaviourType.DragonHitEffectParticle,
                      NPC_BehaviourType.EffectPoint.transform.position,
                      Quaternion.identity);
                    PoolManager.Pools["Projectiles"].Despawn(HitEffectReserved, 1f);
                }
            }

            Health = Health - DamageAmount;
            NPC_Anim.UpdateAnimator(NPC_Anim.DamageState);
        }
        else
        {
            Health = 0;
            NPC_State.ChangeNPCState(NPCStates.Dead);
        }
    }
    public void ReceiveDamageGiant(float DamageAmount)
    {
        // Same health rules as ReceiveDamage without the ground splat. Units of the Giant era take
        // damage without playing the damage animation.
        NPC_Events.OnRecieveDamage.Invoke();
        if (Health <= 0)
        {
            NPC_State.ChangeNPCState(NPCStates.Dead);
            return;
        }
        if (Health - DamageAmount > 0)
        {

            if (NPC_BehaviourType.EffectPoint != null)
            {
                Transform BloodReserve =
                      PoolManager.Pools["Projectiles"].Spawn(NPC_BehaviourType.BloodEffect,
                      NPC_BehaviourType.EffectPoint.transform.position,
                      NPC_BehaviourType.BloodEffect.transform.rotation);
                PoolManager.Pools["Projectiles"].Despawn(BloodReserve, 0.5f);
            }
            Health = Health - DamageAmount;
            if (NPC_BehaviourType.Era != NPCEra.Giant)
                NPC_Anim.UpdateAnimator(NPC_Anim.DamageState);
        }
        else
        {
            Health = 0;
            NPC_State.ChangeNPCState(NPCStates.Dead);
        }
    }
    #endregion
    //DEAD
    #region DEAD
    private void DeactiveMesh(List<MeshRenderer> mesh_render, List<SkinnedMeshRenderer> skin_meshed)
    {
        // Hides the living unit's renderers so only the ragdoll that replaces it is seen.
        for (int i = 0; i < mesh_render.Count; i++)
        {
            mesh_render[i].enabled = false;
        }
        for (int i = 0; i < skin_meshed.Count; i++)
        {
            skin_meshed[i].enabled = false;
        }
    }
    public void RemoveNPC()
    {
        // Unregisters and destroys the unit at once, with no death effect and no EndBattle call.
        NPCManager.Instance.RemoveFromNPCList(Team, this, Self);
        Destroy(gameObject);
    }
    public void Dead()
    {
        // The unit leaves its target's attacker list and stops its shooting loop before the death
        // effect, so no more shots follow.
        NPC_Events.OnDead.Invoke();
        if (TargetAI_B)
        {
            TargetAI_B.RemoveAttacker(this);
        }
        if (shootingRoutine != null)
        {
            StopCoroutine(shootingRoutine);
        }
        // ByAnimation and ByReplacingObject add DeathMovement to this object, and ByThrowingChild
        // does too. ByRagdoll only hides it.
        switch (NPC_BehaviourType.DeadEffect)
        {
            case DeadType.ByAnimation:
                NPC_Anim.UpdateAnimator(NPC_Anim.DeathState);
                gameObject.AddComponent<DeathMovement>();
                break;
            case DeadType.ByRagdoll:
                // Spawns the ragdoll in place and recolours it with the team materials for
                // CharacterId.
                DeactiveMesh(mesh_renderer, skin_mesh);
                GameObject RagdollReserve = Instantiate(NPC_BehaviourType.RagDoll, transform.position, transform.rotation);
                List<SkinnedMeshRenderer> ragdoll_skin_mesh = new List<SkinnedMeshRenderer>();
                List<MeshRenderer> ragdoll_mesh_renderer = new List<MeshRenderer>();
                RagdollReserve.GetComponentsInChildren<SkinnedMeshRenderer>(ragdoll_skin_mesh);
                RagdollReserve.GetComponentsInChildren<MeshRenderer>(ragdoll_mesh_renderer);
                ChangeMaterial(ragdoll_mesh_renderer, ragdoll_skin_mesh, CharacterId);
                break;
            case DeadType.ByReplacingObject:
                GameObject ReplacementReserve = Instantiate(NPC_BehaviourType.DeadReplacement, transform.position, transform.rotation);
                List<SkinnedMeshRenderer> replacement_skin_mesh = new List<SkinnedMeshRenderer>();
                List<MeshRenderer> replacement_mesh_renderer = new List<MeshRenderer>();
                ReplacementReserve.GetComponentsInChildren<SkinnedMeshRenderer>(replacement_skin_mesh);
                ReplacementReserve.GetComponentsInChildren<MeshRenderer>(replacement_mesh_renderer);
                ChangeMaterial(replacement_mesh_renderer, replacement_skin_mesh, CharacterId);
                gameObject.AddComponent<DeathMovement>();
                break;
            case DeadType.ByThrowingChild:
                // Detaches ChildThrowing and gives it physics, an up-and-backward impulse and a
                // spin. Its new BoxCollider is disabled.
                NPC_BehaviourType.ChildThrowing.transform.SetParent(null);
                NPC_BehaviourType.ChildThrowing.AddComponent<Rigidbody>();
                NPC_BehaviourType.ChildThrowing.AddComponent<BoxCollider>();
                NPC_BehaviourType.ChildThrowing.GetComponent<Rigidbody>().AddForce(new Vector3(0, 1, -1) * 5, ForceMode.Impulse);
                NPC_BehaviourType.ChildThrowing.GetComponent<Rigidbody>().AddTorque(new Vector3(1, 0, 1) * 5, ForceMode.Impulse);
                NPC_BehaviourType.ChildThrowing.gameObject.AddComponent<ConstantForce>();
                NPC_BehaviourType.ChildThrowing.GetComponent<ConstantForce>().force = new Vector3(0f, -0.00000001f, 0f);
                NPC_BehaviourType.ChildThrowing.GetComponent<BoxCollider>().enabled = false;
                gameObject.AddComponent<DeathMovement>();
                break;
        }
        if (NPC_BehaviourType.Particle != null)
        {
            PoolManager.Pools["Projectiles"].Spawn(NPC_BehaviourType.Particle, transform.position, Quaternion.identity);
        }
        // Unregistering comes after the effect, and then NPCManager, the mover and the state
        // machine run their own death handling.
        NPCManager.Instance.RemoveFromNPCList(Team, this, Self);
        NPCManager.Instance.EndBattle(this);
        NPC_Mover.MoverDead();
        NPC_State.NPCDead(NPC_State, this, NPC_Mover, NPC_Anim, NPC_Weapon, NPC_BehaviourType, NPC_Events);
    }
    public void DeadAir()
    {
        // Air death always throws ChildThrowing without the DeadEffect switch, adds no collider,
        // and applies spin only when ApplyTorqueOnDead is set.
        NPC_Events.OnDead.Invoke();
        if (TargetAI_B)
        {
            TargetAI_B.RemoveAttacker(this);
        }
        if (shootingRoutine != null)
        {
            StopCoroutine(shootingRoutine);
        }
        NPC_BehaviourType.ChildThrowing.transform.SetParent(null);
        NPC_BehaviourType.ChildThrowing.AddComponent<Rigidbody>();
        NPC_BehaviourType.ChildThrowing.GetComponent<Rigidbody>().AddForce(new Vector3(0, 1, -1) * 5, ForceMode.Impulse);
        if (NPC_BehaviourType.ApplyTorqueOnDead)
        {
            NPC_BehaviourType.ChildThrowing.GetComponent<Rigidbody>().AddTorque(new Vector3(1, 0, 1) * 5, ForceMode.Impulse);
        }
        if (NPC_BehaviourType.Particle != null)
        {
            PoolManager.Pools["Projectiles"].Spawn(NPC_BehaviourType.Particle, transform.position, Quaternion.identity);
        }
        NPCManager.Instance.RemoveFromNPCList(Team, this, Self);
        NPCManager.Instance.EndBattle(this);
        NPC_Mover.MoverDead();
        NPC_State.NPCDeadAirPlaneDragon(NPC_State, this, NPC_Mover, NPC_Anim, NPC_Weapon, NPC_BehaviourType, NPC_Events);
    }
    #endregion
    //CHANGE MATEARIAL
    #region CHANGE MATEARIAL
    private void ChangeMaterial(List<MeshRenderer> mesh_render, List<SkinnedMeshRenderer> skin_meshed, int num)
    {
        // Materials whose name contains "_Edit" are kept. Every other material on the given
        // renderers becomes entry num's TeamA or TeamB material from GameMeta.GetMetaList().
        for (int i = 0; i < mesh_render.Count; i++)
        {
            if (Team == NPCTeams.TeamA)
            {
                if (mesh_render[i].material.name.Contains("_Edit"))
                {

                }
                else
                {
                    mesh_render[i].material = GameMeta.GetMetaList()[num].TeamA;
                }
            }
            else if (Team == NPCTeams.TeamB)
            {
                if (mesh_render[i].material.name.Contains("_Edit"))
                {

                }
                else
                {
                    mesh_render[i].material = GameMeta.GetMetaList()[num].TeamB;
                }
            }
        }
        for (int i = 0; i < skin_meshed.Count; i++)
        {
            if (Team == NPCTeams.TeamA)
            {
                if (skin_meshed[i].material.name.Contains("_Edit"))
                {

                }
                else
                {
                    skin_meshed[i].material = GameMeta.GetMetaList()[num].TeamA;
                }
            }
            else if (Team == NPCTeams.TeamB)
            {
                if (skin_meshed[i].material.name.Contains("_Edit"))
                {

                }
                else
                {
                    skin_meshed[i].material = GameMeta.GetMetaList()[num].TeamB;
                }
            }
        }
    }
    private void ChangeMaterial(List<MeshRenderer> mesh_render, List<SkinnedMeshRenderer> skin_meshed)
    {
        for (int i = 0; i < mesh_render.Count; i++)
        {
            if (Team == NPCTeams.TeamA)
            {
                if (mesh_render[i].material.name.Contains("_Edit"))
                {

                }
                else
                {
                    mesh_render[i].material = GameManager.Instance.MetaOfPlayer.TeamA;
                }
            }
            else if (Team == NPCTeams.TeamB)
            {
                if (mesh_render[i].material.name.Contains("_Edit"))
                {

                }
                else
                {
                    mesh_render[i].material = GameManager.Instance.MetaOfPlayer.TeamB;
                }
            }
        }
        for (int i = 0; i < skin_meshed.Count; i++)
        {
            if (Team == NPCTeams.TeamA)
            {
                if (skin_meshed[i].material.name.Contains("_Edit"))
                {

                }
                else
                {
                    skin_meshed[i].material = GameManager.Instance.MetaOfPlayer.TeamA;
                }
            }
            else if (Team == NPCTeams.TeamB)
            {
                if (skin_meshed[i].material.name.Contains("_Edit"))
                {

                }
                else
                {
                    skin_meshed[i].material = GameManager.Instance.MetaOfPlayer.TeamB;
                }
            }
        }
    }
    #endregion
    //LOOKAT
    #region LOOKAT
    public void LookAtCustom(float LookSpeed, Transform target)
    {
        // Same yaw-only turn as LookAtTarget, with a caller-chosen speed and target and no angle
        // returned.
        Quaternion NewRotation = Quaternion.LookRotation(target.position - (Self.position));
        float T = Mathf.Lerp(Self.rotation.eulerAngles.y, NewRotation.eulerAngles.y, Time.deltaTime * LookSpeed);
        Self.rotation = Quaternion.Euler(new Vector3(Self.rotation.eulerAngles.x, T, Self.rotation.eulerAngles.z));
    }
    //ATTACKER ASSIGNING AND REMOVING
    #region ATTACKER ASSIGNING AND REMOVING
    public void AssignAttacker(Transform Attacker_Transform, NPCBehaviour Attacker_Behaviour)
    {
        // There is no duplicate check, so assigning the same attacker twice adds two entries and
        // counts it twice.
        NPCAttackers.Add(new NPCs(Attacker_Behaviour, Attacker_Transform));
        CurrentAttackers += 1;
    }
    public void RemoveAttacker(NPCBehaviour Attacker)
    {
        // Removes entries whose AI equals the given unit and lowers CurrentAttackers once for each
        // removal.
        for (int i = 0; i < NPCAttackers.Count; i++)
        {
            if (NPCAttackers[i].AI.Equals(Attacker))
            {
                NPCAttackers.RemoveAt(i);
                CurrentAttackers -= 1;
            }
        }
    }
    public void ClearAttackerList()
    {
        // Besides pruning destroyed attackers, this also nulls both targets.
        RefreshAttackersList();
    }
    #endregion
    #endregion
    private IEnumerator StartShooting()
    {
        // DontShoot is read only once, when InitializeNPCBehaviour starts this coroutine. If it is
        // set then, the coroutine ends after one frame.
        if (DontShoot)
        {
            yield return null;
        }
        else
        {
            // The loop runs until Dead or DeadAir stops it, firing a sequential projectile
            // whenever a target Transform is set.
            while (true)
            {
                if (TargetAI_T)
                {
                    NPC_Weapon.FireProjectileWeaponSequencial();
                }
                // The float Random.Range includes both bounds, so with the defaults the wait is
                // anywhere from 0.1 to 2 seconds.
                float delay = Random.Range(MinDelay, MaxDelay);
                yield return new WaitForSeconds(delay);
            }
        }
    }
}
