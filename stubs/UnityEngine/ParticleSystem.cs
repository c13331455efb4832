// Stand-in for the Unity engine's ParticleSystem: no particles are drawn or simulated, but a system
// plays on the simulated clock for its start delay and duration (or on, when it loops), starts when its
// object becomes active if it plays on awake, stops when that object goes inactive, and keeps its
// emission, start size and main-module settings. Play and Stop act on child systems too, as in the engine.
using System;

namespace UnityEngine
{
    public class ParticleSystemRenderer : Renderer { }

    [RequireComponent(typeof(ParticleSystemRenderer))]
    public class ParticleSystem : MonoBehaviour
    {
        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public bool enabled { get { return system.enableEmission; } set { system.enableEmission = value; } }
        }

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public float simulationSpeed { get { return system.speed; } set { system.speed = value; } }
        }

        bool playing;
        float elapsed, speed = 1f;

        public float duration { get; set; } = 5f;
        public float startDelay { get; set; }
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public bool enableEmission { get; set; } = true;
        public float startSize { get; set; } = 1f;
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public MainModule main { get { return new MainModule(this); } }

        public bool isPlaying { get { return playing; } }
        /// <summary>Seconds into the current cycle (0 while waiting out the start delay or stopped).</summary>
        public float time
        {
            get
            {
                if (!playing) return 0f;
                float t = Math.Max(0f, elapsed - startDelay);
                return loop && duration > 0f ? t % duration : Math.Min(t, duration);
            }
        }

        public void Play()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>()) { ps.playing = true; ps.elapsed = 0f; }
        }
        public void Stop()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>()) ps.playing = false;
        }

        void OnEnable() { if (playOnAwake) { playing = true; elapsed = 0f; } }
        void OnDisable() { playing = false; }
        void Update()
        {
            if (!playing) return;
            elapsed += Time.deltaTime * speed;
            if (!loop && elapsed >= startDelay + duration) playing = false;
        }
    }
}
