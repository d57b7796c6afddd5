/*
 * Runs each NPC's finite state machine. On Start it puts the GameObject on a team layer and
 * initialises the NPCBehaviour, but nothing ticks until StartBattle sets a starting State and the
 * isStarted flag. Every frame, Update picks an FSM by NPC type (and by air tier for one type), and
 * that FSM calls the NPCBehaviour method that matches the current State. State changes come
 * through ChangeNPCState or the public State field. The two death methods clear isStarted and
 * destroy the NPC's components, several of them after a delay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class NPCStateManager : MonoBehaviour
{
    #region Class Variables

    [Header("States")]
    public NPCStates State;

    /// <summary>
    /// Seconds used to build the cached WaitForSeconds in InitializeNPC.
    /// </summary>
    public float UpdateDelay;

    /// <summary>
    /// Gate for Update: false until StartNPC handles the NPC's type, and false again after death or
    /// PauseResumeStateMachine(false).
    /// </summary>
    bool isStarted;

    /// <summary>
    /// Cleared by both death methods so other code can tell the NPC is gone while its GameObject
    /// still exists.
    /// </summary>
    public bool IsAlive = true;
    #endregion

    #region Classes
    WaitForSeconds NPCUpdateDelay;
    NPCBehaviour NPC_Main;
    #endregion

    #region Monobehaviour Functions
    void Start()
    {
        InitializeNPC();
    }
    #endregion

    #region Custom Implementations
    #region Master Functions

    /// <summary>
    /// Order matters: NPC_Main must be fetched before NPCAttributes reads its Team and before
    /// InitializeNPCBehaviour is called on it.
    /// </summary>
    void InitializeNPC()
    {
        NPC_Main = GetComponent<NPCBehaviour>();
        NPCUpdateDelay = new WaitForSeconds(UpdateDelay);
        NPCAttributes();
        NPC_Main.InitializeNPCBehaviour();
    }

    void NPCAttributes()
    {
        // Player-team NPCs go on layer 10 and all others on 11; these are the same numbers
        // NPCWeapon gives bullets aimed at TeamA and TeamB.
        if (NPCManager.Instance.IsPlayerNPC(NPC_Main.Team))
        {
            gameObject.layer = 10;
        }
        else
        {
            gameObject.layer = 11;
        }
    }
    //激活npc
    public void StartBattle()
    {
        // In sandbox mode an interaction ad is requested through the SDK manager before the NPC
        // starts.
        if (GameManager.Instance.Sandbox)
        {
            WFSDKMgr.Instance.showInteractionAD(2, "自由模式");
        }

        StartNPC();
        // boxCol may be unassigned, hence the null check; once battle starts the collider is
        // turned off.
        if (NPC_Main.boxCol != null)
        {
            NPC_Main.boxCol.enabled = false;
        }
    }
    #region State Managers

    /// <summary>
    /// Sets the starting State for each NPC type and opens the Update gate. Giant melee units also
    /// get their animator speed set to GiantAnimationSpeed (default 2).
    /// </summary>
    private void StartNPC()
    {        
        switch (NPC_Main.GetBehaviouType().Type)
        {
            case NPCTypes.Melee:
                State = NPCStates.Idle;
                if (NPC_Main.GetBehaviouType().Era == NPCEra.Giant)
                {
                    NPC_Main.GetAnimator().ChangeSpeed(NPC_Main.GetBehaviouType().GiantAnimationSpeed);
                }
                isStarted = true;
                break;
            case NPCTypes.Ranged:
                State = NPCStates.Idle;
                isStarted = true;
                break;
            case NPCTypes.Cavalry:
                State = NPCStates.Idle;
                isStarted = true;
                break;
            case NPCTypes.AirWithContinueFire:

                // These fliers start in FlyUp only when not already InAir; otherwise State keeps
                // whatever value it already held.
                if (NPC_Main.GetBehaviouType().InAir == false)
                {
                    State = NPCStates.FlyUp;
                }
                // isStarted is set only for the two tiers handled here; a Tier other than these
                // leaves the machine stopped.
                switch (NPC_Main.GetBehaviouType().Tier)
                {
                    case AirForceTier.PatrolingAttack:
                        isStarted = true;
                        break;
                    case AirForceTier.StayInAir:
                        isStarted = true;
                        break;
                }
                break;
            case NPCTypes.AirWithStaticFire:
                State = NPCStates.FlyUp;
                isStarted = true;
                break;
            case NPCTypes.Cars:
                State = NPCStates.Idle;
                isStarted = true;
                break;
            case NPCTypes.Ships:
                // Ships rebuild PlaneStoppingPoint from the PlaneToParkBehaviour of every
                // PlaneParking child. CheckShip walks this list when the ship dies.
                NPC_Main.PlaneStoppingPoint = new List<NPCBehaviour>();
                List<PlaneParking> parknpc = new List<PlaneParking>();
                GetComponentsInChildren(parknpc);
                
                for (int i = 0; i < parknpc.Count; i++)
                {
                    NPC_Main.PlaneStoppingPoint.Add(parknpc[i].PlaneToParkBehaviour);
                }

                State = NPCStates.Idle;
                isStarted = true;
                break;
            // Unlisted types leave isStarted false, so Update never ticks for them.
            default:
                break;
        }

    }
    #endregion

    #region Update Loop
    /// <summary>
    /// Routes by Type, and for AirWithContinueFire also by Tier, to the matching FSM; Ships reuse
    /// the ranged FSM.
    /// </summary>
    void Update()
    {
        if (!isStarted)
        {
            return;
        }
        switch (NPC_Main.GetBehaviouType().Type)
        {
            case NPCTypes.Melee:
                FSMMelee();
                break;
            case NPCTypes.Ranged:
                FSMRanged();
                break;
            case NPCTypes.Cavalry:
                FSMCavalry();
                break;
            case NPCTypes.AirWithContinueFire:

                switch (NPC_Main.GetBehaviouType().Tier)
                {
                    case AirForceTier.PatrolingAttack:
                        FSMAirFlyAndDown();
                        break;
                    case AirForceTier.StayInAir:
                        FSMAir();
                        break;
                }
                break;

            case NPCTypes.AirWithStaticFire:
                FSMAirWithStaticFire();
                break;
            case NPCTypes.Cars:
                FSMCars();
                break;
            case NPCTypes.Ships:
                FSMRanged();
                break;
            default:
                break;
        }
    }
    #endregion

    #region FSMs


    /// <summary>
    /// Each FSM makes one NPCBehaviour call per frame for the current State, and a State without a
    /// case does nothing. Melee uses the generic handlers for every state it lists.
    /// </summary>
    private void FSMMelee()
    {
        switch (State)
        {
            case NPCStates.Idle:
                NPC_Main.Idle();
                break;
            case NPCStates.Search:
                NPC_Main.SearchExotic();
                break;
            case NPCStates.Chase:
                NPC_Main.ChaseExotic();
                break;
            case NPCStates.Strafe:
                NPC_Main.StrafeExotic();
                break;
            case NPCStates.Attack:
                NPC_Main.AttackExotic();
                break;
            case NPCStates.Dead:
                NPC_Main.Dead();
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Same as melee except Attack, which uses the ranged attack; shared by Ranged and Ships.
    /// </summary>
    private void FSMRanged()
    {
        switch (State)
        {
            case NPCStates.Idle:
                NPC_Main.Idle();
                break;
            case NPCStates.Search:
                NPC_Main.SearchExotic();
                break;
            case NPCStates.Chase:
                NPC_Main.ChaseExotic();
                break;
            case NPCStates.Strafe:
                NPC_Main.StrafeExotic();
                break;
            case NPCStates.Attack:
                NPC_Main.AttackRangedExotic();
                break;
            case NPCStates.Dead:
                NPC_Main.Dead();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Used by StayInAir fliers: air-specific search, chase and attack, DeadAir on death,
    /// RetreatForward for Retreat and Fly for FlyUp. FlyDown has no case here, so that state does
    /// nothing in this machine.
    /// </summary>
    private void FSMAir()
    {
        switch (State)
        {
            case NPCStates.Idle:
                NPC_Main.Idle();
                break;
            case NPCStates.Search:
                NPC_Main.SearchAirExotic();
                break;
            case NPCStates.Chase:
                NPC_Main.ChaseAirExotic();
                break;
            case NPCStates.Strafe:
                NPC_Main.StrafeExotic();
                break;
            case NPCStates.Attack:
                NPC_Main.AttackAirExotic();
                break;
            case NPCStates.Dead:
                NPC_Main.DeadAir();
                break;
            case NPCStates.Retreat:
                NPC_Main.RetreatForward();
                break;
            case NPCStates.FlyUp:
                NPC_Main.Fly();
                break;
            default:
                break;
        }

    }
    /// <summary>
    /// Cavalry has its own chase, attack and forward retreat; it has no Strafe case, so Strafe does
    /// nothing.
    /// </summary>
    private void FSMCavalry()
    {
        switch (State)
        {
            case NPCStates.Idle:
                NPC_Main.Idle();
                break;
            case NPCStates.Search:
                NPC_Main.SearchExotic();
                break;
            case NPCStates.Chase:
                NPC_Main.ChaseCavalry();
                break;
            case NPCStates.Attack:
                NPC_Main.AttackCavalryExotic();
                break;
            case NPCStates.Dead:
                NPC_Main.Dead();
                break;
            case NPCStates.Retreat:
                NPC_Main.RetreatForwardCavalry();
                break;
            default:
                break;
        }

    }
    /// <summary>
    /// Used by PatrolingAttack fliers. It matches FSMAir except that Retreat uses
    /// RetreatForwardGoesDown and FlyDown is handled, which lets this tier come back down.
    /// </summary>
    private void FSMAirFlyAndDown()
    {
        switch (State)
        {
            case NPCStates.Idle:
                NPC_Main.Idle();
                break;
            case NPCStates.Search:
                NPC_Main.SearchAirExotic();
                break;
            case NPCStates.Chase:
                NPC_Main.ChaseAirExotic();
                break;
            case NPCStates.Strafe:
                NPC_Main.StrafeExotic();
                break;
            case NPCStates.Attack:
                NPC_Main.AttackAirExotic();
                break;
            case NPCStates.Dead:
                NPC_Main.DeadAir();
                break;
            case NPCStates.Retreat:
                NPC_Main.RetreatForwardGoesDown();
                break;
            case NPCStates.FlyUp:
                NPC_Main.Fly();
                break;
            case NPCStates.FlyDown:
                NPC_Main.FlyDown();
                break;
            default:
                break;
        }

    }
    /// <summary>
    /// Mixes ground search, chase and ranged attack with air death and FlyUp; there is no Retreat
    /// case.
    /// </summary>
    private void FSMAirWithStaticFire()
    {
        switch (State)
        {
            case NPCStates.Idle:
                NPC_Main.Idle();
                break;
            case NPCStates.Search:
                NPC_Main.SearchExotic();
                break;
            case NPCStates.Chase:
                NPC_Main.ChaseExotic();
                break;
            case NPCStates.Strafe:
                NPC_Main.StrafeExotic();
                break;
            case NPCStates.Attack:
                NPC_Main.AttackRangedExotic();
                break;
            case NPCStates.Dead:
                NPC_Main.DeadAir();
                break;
            case NPCStates.FlyUp:
                NPC_Main.Fly();
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Cars retreat backward rather than forward and have no Strafe case.
    /// </summary>
    private void FSMCars()
    {
        switch (State)
        {
            case NPCStates.Idle:
                NPC_Main.Idle();
                break;
            case NPCStates.Search:
                NPC_Main.SearchExotic();
                break;
            case NPCStates.Chase:
                NPC_Main.ChaseCarsExotic();
                break;
            case NPCStates.Attack:
                NPC_Main.AttackCarsExotic();
                break;
            case NPCStates.Dead:
                NPC_Main.Dead();
                break;
            case NPCStates.Retreat:
                NPC_Main.RetreatBackward();
                break;
            default:
                break;
        }
    }

    #endregion
    #endregion
    #endregion

    #region Helper Functions

    /// <summary>
    /// Assigns only when the value differs. The result is the same as a plain assignment, and no
    /// enter or exit logic runs.
    /// </summary>
    public void ChangeNPCState(NPCStates CurrentState)
    {
        if (!State.Equals(CurrentState))
        {
            State = CurrentState;
        }
    }

    /// <summary>
    /// Teardown for a ground NPC. CheckShip runs first while NPC_Main is still in place. Delays:
    /// animator 5 s, behaviour type, this manager and the BoxCollider 2 s, the rest at the end of
    /// the frame. Behaviour.GetComponent below still works after Destroy(Behaviour) because Unity
    /// defers the removal until the current frame's update has finished.
    /// </summary>
    public void NPCDead(NPCStateManager StateManager, NPCBehaviour Behaviour, NPCMovement Mover, NPCAnimator Anim, NPCWeapon Weapon, NPCBehaviourType behaviourType, NPCEvents npcevent)
    {
        IsAlive = false;
        CheckShip();
        Destroy(Behaviour);
        Destroy(Mover);
        Destroy(Anim, 5);
        Destroy(Weapon);
        Destroy(behaviourType, 2f);
        Destroy(npcevent);
        isStarted = false;


        Destroy(StateManager, 2);

        Destroy(Behaviour.GetComponent<NavMeshAgent>());
        Destroy(Behaviour.GetComponent<NavMeshObstacle>());
        Destroy(GetComponent<BoxCollider>(), 2);
        // The name suffix marks the corpse in the hierarchy.
        gameObject.name = gameObject.name + "(DEAD)";
    }

    /// <summary>
    /// Teardown for fliers. It differs from NPCDead: no ship check, the animator lives 2 s instead
    /// of 5, coroutines on this component are stopped, the CapsuleCollider is removed at once, and
    /// navmesh components are not touched.
    /// </summary>
    public void NPCDeadAirPlaneDragon(NPCStateManager StateManager, NPCBehaviour Behaviour, NPCMovement Mover, NPCAnimator Anim, NPCWeapon Weapon, NPCBehaviourType behaviourType, NPCEvents npcevent)
    {
        IsAlive = false;

        Destroy(Behaviour);
        Destroy(Mover);
        Destroy(Anim, 2);
        Destroy(Weapon);
        Destroy(behaviourType, 2f);
        Destroy(npcevent);
        isStarted = false;

        StopAllCoroutines();
        Destroy(StateManager, 2);

        Destroy(GetComponent<CapsuleCollider>());
        gameObject.name = gameObject.name + "(DEAD)";
    }

    /// <summary>
    /// Only ships act here: each parked plane in PlaneStoppingPoint is told to change its retreat
    /// type.
    /// </summary>
    void CheckShip()
    {  
        if (NPC_Main.GetBehaviouType().Type == NPCTypes.Ships)
        {
  
            for (int i = 0; i < NPC_Main.PlaneStoppingPoint.Count; i++)
            {
                NPC_Main.PlaneStoppingPoint[i].ChangeRetreatType();
            }
        }
    }
    /// <summary>
    /// Sets the Update gate directly; State is kept, so resuming continues from the same state.
    /// </summary>
    public void PauseResumeStateMachine(bool val)
    {
        isStarted = val;
    }
    #endregion
}
