// Stand-in for Unity's Rigidbody and ConstantForce (plain: gravity, forces and velocity integrated at fixed steps).
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            velocity += Change(force, mode);
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            angularVelocity += Change(torque, mode);
        }

        Vector3 Change(Vector3 v, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force:
                    return v / mass * Time.fixedDeltaTime;
                case ForceMode.Acceleration:
                    return v * Time.fixedDeltaTime;
                case ForceMode.Impulse:
                    return v / mass;
                default:
                    return v;
            }
        }

        /// <summary>
        /// Unlike Unity, nothing here collides and no drag applies, and gravity is a fixed 9.81
        /// downward rather than Physics.gravity.
        /// </summary>
        internal void Step(float dt)
        {
            if (isKinematic) return;
            ConstantForce constant = GetComponent<ConstantForce>();
            if (constant != null && constant.enabled) AddForce(constant.force);
            if (useGravity) velocity += new Vector3(0f, -9.81f, 0f) * dt;
            transform.position += velocity * dt;
            transform.rotation = Quaternion.Euler(angularVelocity * (Mathf.Rad2Deg * dt)) * transform.rotation;
        }
    }

    public class ConstantForce : Behaviour
    {
        public Vector3 force;
    }

    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }
}
