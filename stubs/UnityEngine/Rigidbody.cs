/*
 * Stands in for the Unity engine's Rigidbody. There is no physics: nothing collides and there is
 * no gravity or drag, so a body keeps its velocity. Each frame the host's Step moves every awake,
 * non-kinematic body by velocity × dt and turns it by angularVelocity (radians per second).
 */
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        private Vector3 _velocity, _angularVelocity;
        private bool _sleeping;

        /// <summary>World velocity in units per second; setting it wakes the body.</summary>
        public Vector3 velocity { get { return _velocity; } set { _velocity = value; _sleeping = false; } }
        /// <summary>Turn rate in radians per second about each world axis; setting it wakes the body.</summary>
        public Vector3 angularVelocity { get { return _angularVelocity; } set { _angularVelocity = value; _sleeping = false; } }
        /// <summary>A kinematic body is moved only by its transform.</summary>
        [field: SerializeField] public bool isKinematic { get; set; }
        /// <summary>Kept only: there is no gravity here.</summary>
        [field: SerializeField] public bool useGravity { get; set; } = true;
        [field: SerializeField] public float mass { get; set; } = 1f;
        [field: SerializeField] public float drag { get; set; }
        [field: SerializeField] public float angularDrag { get; set; } = 0.05f;
        [field: SerializeField] public bool detectCollisions { get; set; } = true;
        [field: SerializeField] public bool freezeRotation { get; set; }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        /// <summary>Changes the velocity: a force (mass × units/s² over a frame) or impulse divided by mass, or an
        /// acceleration or velocity change as is. Kinematic bodies are not affected.</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            float dt = Time.fixedDeltaTime, m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: velocity += force * dt / m; break;
                case ForceMode.Acceleration: velocity += force * dt; break;
                case ForceMode.Impulse: velocity += force / m; break;
                default: velocity += force; break;
            }
        }
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.rotation * force, mode); }
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            float dt = Time.fixedDeltaTime, m = mass > 0f ? mass : 1f;
            angularVelocity += mode == ForceMode.Force ? torque * dt / m : mode == ForceMode.Acceleration ? torque * dt : mode == ForceMode.Impulse ? torque / m : torque;
        }

        public void WakeUp() { _sleeping = false; }
        public void Sleep() { _sleeping = true; }
        public bool IsSleeping() { return _sleeping; }
        public void MovePosition(Vector3 position) { transform.position = position; }
        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

        /// <summary>Moves the body by its velocity over dt seconds (see the header).</summary>
        internal void Step(float dt)
        {
            if (isKinematic || _sleeping || transform == null) return;
            if (_velocity != Vector3.zero) transform.position += _velocity * dt;
            if (_angularVelocity != Vector3.zero && !freezeRotation)
                transform.rotation = Quaternion.AngleAxis(_angularVelocity.magnitude * dt * Mathf.Rad2Deg, _angularVelocity) * transform.rotation;
        }

        /// <summary>Steps every rigidbody on an active object; the host calls it once a frame with the frame's delta time.</summary>
        internal static void StepAll(float dt)
        {
            foreach (Rigidbody rb in FindObjectsOfType<Rigidbody>()) rb.Step(dt);
        }
    }

    /// <summary>Stands in for the engine's ForceMode.</summary>
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

}
