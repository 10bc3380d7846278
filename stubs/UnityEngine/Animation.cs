// Stand-in for Unity's Animator, AnimatorStateInfo, Animation and TextMesh: written from this project's callers, not
// from Unity's code. Nothing moves: an Animator only keeps which state it is in and since when, so that
// normalizedTime runs with Time.time over the state's length.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        /// <summary>Time in the state over the state's length: 1 when it has played through once.</summary>
        public float normalizedTime;
    }

    public class Animator : Behaviour
    {
        /// <summary>Seconds each state lasts, by state name, as the host sets them; a state not listed lasts 1 s.</summary>
        public Dictionary<string, float> stateLengths = new Dictionary<string, float>();

        /// <summary>The state an enabled Animator starts in when nobody has called Play.</summary>
        public string defaultState = string.Empty;

        [NonSerialized] string state;
        [NonSerialized] float stateStart;
        [NonSerialized] bool stateChosen;
        [NonSerialized] float playedAt = -1f;

        float Length(string stateName)
        {
            float length;
            if (stateName != null && stateLengths != null && stateLengths.TryGetValue(stateName, out length) && length > 0f) return length;
            return 1f;
        }

        /// <summary>Goes to stateName at normalizedTime (0 = its start); the layer is not used.</summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
            stateStart = Time.time - normalizedTime * Length(stateName);
            stateChosen = true;
            playedAt = Time.time;
        }

        /// <summary>The current state; one that no Play chose starts at the first call.</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (!stateChosen)
            {
                state = defaultState;
                stateStart = Time.time;
                stateChosen = true;
            }
            return new AnimatorStateInfo { normalizedTime = (Time.time - stateStart) / Length(state) };
        }

        // Becoming enabled again starts over from the default state, as a re-enabled Animator does, unless a Play
        // in this same frame already chose the state (a parent's OnEnable may run before this one).
        void OnEnable()
        {
            if (stateChosen && playedAt == Time.time) return;
            stateChosen = false;
        }
    }

    public class Animation : Behaviour
    {
        /// <summary>Plays the default clip: nothing is animated here.</summary>
        public void Play()
        {
        }
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
    }
}
