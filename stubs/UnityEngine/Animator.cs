// Stand-in for the Unity engine's Animator and AnimationClip, and the experimental Director's
// AnimationClipPlayable: no pose is computed; an animator keeps its parameters (bools, ints, set
// triggers), its playback speed and the state or clip it was last told to play.
using System.Collections.Generic;
using UnityEngine.Experimental.Director;

namespace UnityEngine
{
    public class AnimationClip : Object { }

    public class Animator : Behaviour
    {
        // A list, not a dictionary, so that Instantiate gives the copy its own parameters.
        readonly List<KeyValuePair<string, object>> parameters = new List<KeyValuePair<string, object>>();
        string state = "";

        public float speed { get; set; } = 1f;

        void SetParameter(string name, object value)
        {
            parameters.RemoveAll(p => p.Key == name);
            if (value != null) parameters.Add(new KeyValuePair<string, object>(name, value));
        }
        public void SetBool(string name, bool value) { SetParameter(name, value); }
        public void SetInteger(string name, int value) { SetParameter(name, value); }
        public void SetTrigger(string name) { SetParameter(name, true); }
        public void ResetTrigger(string name) { SetParameter(name, null); }

        public void Play(string stateName) { state = stateName; }
        public void Play(AnimationClipPlayable playable) { Play(playable.clip != null ? playable.clip.name : ""); }
    }
}

namespace UnityEngine.Experimental.Director
{
    public struct AnimationClipPlayable
    {
        internal AnimationClip clip;
        public static AnimationClipPlayable Create(AnimationClip clip) { return new AnimationClipPlayable { clip = clip }; }
    }
}
