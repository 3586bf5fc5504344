/*
 * Stands in for the Unity engine's ParticleSystem: emits nothing, but keeps whether it is playing,
 * paused or stopped. A system plays until stopped; before any call it is playing when it plays on
 * awake and its object is active. Play, Pause and Stop reach the particle systems of the children
 * too unless told otherwise. Every particle system carries a ParticleSystemRenderer, as with the
 * engine.
 */
namespace UnityEngine
{
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : Component
    {
        private enum State { Stopped, Playing, Paused }
        private State? _set;
        private State _state
        {
            get { return _set ?? (playOnAwake && gameObject != null && gameObject.activeInHierarchy ? State.Playing : State.Stopped); }
            set { _set = value; }
        }

        public bool isPlaying { get { return _state == State.Playing; } }
        public bool isPaused { get { return _state == State.Paused; } }
        public bool isStopped { get { return _state == State.Stopped; } }
        [field: SerializeField] public bool playOnAwake { get; set; } = true;

        private void Apply(bool withChildren, System.Action<ParticleSystem> act)
        {
            if (!withChildren || gameObject == null) { act(this); return; }
            foreach (var ps in GetComponentsInChildren<ParticleSystem>(true)) act(ps);
        }
        public void Play(bool withChildren = true) { Apply(withChildren, ps => ps._state = State.Playing); }
        public void Pause(bool withChildren = true) { Apply(withChildren, ps => ps._state = State.Paused); }
        public void Stop(bool withChildren = true) { Apply(withChildren, ps => ps._state = State.Stopped); }
    }
}
