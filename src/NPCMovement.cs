/*
 * Drives an NPC across the navmesh toward a target Transform. Init caches the agent, obstacle and
 * rigidbody and must run before any other call. StartMovement switches the agent on and the
 * obstacle off. FixedUpdateMe is called from outside each physics step and keeps repathing toward
 * the target. StopMovement and MoverDead reverse the switch, so a halted NPC carves the navmesh as
 * an obstacle instead of steering; an agent and an obstacle on the same object are kept mutually
 * exclusive.
 */
using UnityEngine;
using UnityEngine.AI;


public class NPCMovement : MonoBehaviour
{
    public bool CanDebug;
    #region Class Variables

    [Header("Movement Attributes")]
    public float MoveSpeed = 100;
    public float RotateSpeed = 360;
    bool canRotate;
    bool moveUp;
    bool moveDown;
    float time = 2;

    #endregion


    #region Classes

    NavMeshAgent nav;
    NavMeshObstacle obstacle;
    Transform target;
    public Rigidbody rb;
    NPCBehaviour behaviour;
    bool CanMove;
    NavMeshPath Path;

    #endregion

    #region Master Funcitons
    public void Init()
    {
        nav = GetComponent<NavMeshAgent>();
        behaviour = GetComponent<NPCBehaviour>();
        obstacle = GetComponent<NavMeshObstacle>();
        rb = GetComponent<Rigidbody>();
        obstacle.enabled = false;
        Path = new NavMeshPath();
    }

    public void StartMovement(Transform Target, bool rotation, bool Up, bool Down)
    {
        if (Target != null)
        {
            target = Target;
            canRotate = rotation;
            moveUp = Up;
            moveDown = Down;
            CanMove = true;
            obstacle.enabled = false;
            nav.enabled = true;
        }
    }

    public void FixedUpdateMe()
    {
        if (CanMove && target != null)
        {
            nav.speed = MoveSpeed;
            // While the current path is complete and the target is more than 1 unit away, a fresh
            // path is computed into the reused Path object and applied only if the calculation
            // succeeds. Any other status falls back to SetDestination, which lets the agent path
            // asynchronously.
            if (nav.path.status == NavMeshPathStatus.PathComplete && behaviour.distanceToTarget > 1f)
            {
                if (nav.CalculatePath(target.transform.position, Path))
                {
                    nav.SetPath(Path);
                }
            }
            else
            {
                nav.SetDestination(target.transform.position);
            }

            if (CanDebug)
            {
                print(nav.path.status + "  " + GetInstanceID());
            }
        }
    }

    public void StopMovement()
    {
        CanMove = false;
        obstacle.enabled = true;
        nav.enabled = false;
    }

    public void MoverDead()
    {
        obstacle.enabled = true;
        nav.enabled = false;
    }
    #endregion
}
