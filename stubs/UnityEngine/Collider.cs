// Stand-in for Unity's colliders (plain: world bounds for the host's trigger checks).
namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public bool isTrigger;
        public Vector3 center;

        protected virtual Vector3 Size
        {
            get { return Vector3.one; }
        }

        public Bounds bounds
        {
            get
            {
                Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                Vector3 half = Size / 2f;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
                    b.Encapsulate(transform.TransformPoint(center + corner));
                }
                return b;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        protected override Vector3 Size
        {
            get { return size; }
        }
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;

        protected override Vector3 Size
        {
            // The capsule is always treated as upright along Y here; Unity's CapsuleCollider can
            // lie along X or Z through its direction.
            get { return new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f); }
        }
    }
}
