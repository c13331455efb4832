// Stand-in for the Unity engine's AudioSource and AudioClip: no sound is made; a source "plays" a clip
// for the clip's length (or on, when it loops) in real time, starts when enabled if it plays on awake,
// stops when disabled, and keeps its clip and mute state.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Seconds; set by whoever provides the clip (the host), as the file's length.</summary>
        public float length { get; set; }
    }

    public class AudioSource : MonoBehaviour
    {
        float playingUntil = float.NegativeInfinity;

        public AudioClip clip { get; set; }
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get { return isActiveAndEnabled && Time.unscaledTime < playingUntil; } }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot != null && isActiveAndEnabled) playingUntil = System.Math.Max(playingUntil, Time.unscaledTime + oneShot.length);
        }

        void OnEnable() { if (playOnAwake && clip != null) playingUntil = loop ? float.PositiveInfinity : Time.unscaledTime + clip.length; }
        void OnDisable() { playingUntil = float.NegativeInfinity; }
    }
}
