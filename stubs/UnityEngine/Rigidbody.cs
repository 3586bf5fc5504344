/*
 * Stands in for the Unity engine's Rigidbody. There is no physics: nothing collides and there is
 * no gravity or drag, so a body keeps its velocity. Each frame the host's Step moves every
 * non-kinematic body by velocity × dt.
 */
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        private Vector3 _velocity;

        /// <summary>World velocity in units per second.</summary>
        public Vector3 velocity { get { return _velocity; } set { _velocity = value; } }
        /// <summary>A kinematic body is moved only by its transform.</summary>
        [field: SerializeField] public bool isKinematic { get; set; }
        [field: SerializeField] public float mass { get; set; } = 1f;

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

        /// <summary>Nothing to do: a body never sleeps here.</summary>
        public void WakeUp() { }

        /// <summary>Moves the body by its velocity over dt seconds (see the header).</summary>
        internal void Step(float dt)
        {
            if (isKinematic || transform == null) return;
            if (_velocity != Vector3.zero) transform.position += _velocity * dt;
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
