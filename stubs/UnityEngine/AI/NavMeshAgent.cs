// Stand-in for UnityEngine.AI.NavMeshAgent (plain: moves its transform straight toward its destination in the horizontal plane).
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float angularSpeed = 120f;
        public float stoppingDistance;
        bool hasPath;
        Vector3 target;
        NavMeshPath current = new NavMeshPath();

        public NavMeshPath path
        {
            get { return current; }
        }

        public bool SetDestination(Vector3 position)
        {
            if (!isActiveAndEnabled) return false;
            target = position;
            hasPath = true;
            current.status = NavMeshPathStatus.PathComplete;
            return true;
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath result)
        {
            result.end = targetPosition;
            // Every path is reported complete here, even to unreachable points; Unity's agent
            // computes a real path, which can be partial or invalid.
            result.status = NavMeshPathStatus.PathComplete;
            return isActiveAndEnabled;
        }

        public bool SetPath(NavMeshPath newPath)
        {
            current.status = newPath.status;
            return SetDestination(newPath.end);
        }

        internal void Move(float dt)
        {
            if (!hasPath) return;
            Vector3 position = transform.position;
            Vector3 direction = new Vector3(target.x - position.x, 0f, target.z - position.z);
            float distance = direction.magnitude;
            if (distance <= Mathf.Max(stoppingDistance, 0.01f)) return;
            transform.position = position + direction / distance * Mathf.Min(speed * dt, distance);
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(direction), angularSpeed * dt);
        }
    }

    public class NavMeshObstacle : Behaviour
    {
    }

    public sealed class NavMeshPath
    {
        internal Vector3 end;
        public NavMeshPathStatus status = NavMeshPathStatus.PathInvalid;
    }

    public enum NavMeshPathStatus
    {
        PathComplete,
        PathPartial,
        PathInvalid
    }
}
