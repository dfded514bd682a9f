/*
 * Stand-in for UnityEngine.ParticleSystem: draws nothing, but keeps the timing the game checks,
 * in scaled game time. Play emits for the system's duration (1 s by default); each particle
 * lives 0.5 s, so the system is alive until half a second after emission ends. Stop ends
 * emission at once, and the particles already out die on their own time. Like Unity's default
 * "play on awake", it plays each time its object becomes active. particleCount is one while any
 * particle is out, else none.
 * It derives from MonoBehaviour here (Unity's is a plain Component) only so that the frame
 * loop's OnEnable reaches it.
 */
using System;

namespace UnityEngine
{
    public sealed class ParticleSystem : MonoBehaviour
    {
        [SerializeField] private float duration = 1f;
        [SerializeField] private float lifetime = 0.5f;
        [SerializeField] private bool playOnAwake = true;
        [NonSerialized] private bool played;
        [NonSerialized] private float emitEnd;

        private void OnEnable()
        {
            if (playOnAwake)
                Play();
        }

        public void Play()
        {
            played = true;
            emitEnd = Time.time + duration;
        }

        public void Stop()
        {
            if (emitEnd > Time.time)
                emitEnd = Time.time;
        }

        public bool IsAlive()
        {
            return played && Time.time < emitEnd + lifetime;
        }

        public int particleCount
        {
            get { return IsAlive() ? 1 : 0; }
        }
    }
}
