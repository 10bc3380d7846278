// Stand-in for Unity's AudioSource and AudioClip: written from this project's callers, not from Unity's code.
// Nothing is heard: Play records the clip's name for the host, and the source counts as playing while Time.time
// runs through the clip's length (always, when it loops).
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Seconds.</summary>
        public float length { get; private set; }

        /// <summary>A clip of that name lasting length seconds (the host makes its clips with this).</summary>
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;

        [NonSerialized] bool playing;
        [NonSerialized] float startTime;

        /// <summary>Starts the clip from its beginning and reports it as a "sound" happening; a source that is
        /// disabled, inactive or without a clip stays silent.</summary>
        public void Play()
        {
            if (clip == null || !isActiveAndEnabled) return;
            playing = true;
            startTime = Time.time;
            Engine.Report("sound", clip.name);
        }

        public void Stop() { playing = false; }

        float Elapsed { get { return Time.time - startTime; } }

        public bool isPlaying
        {
            get { return playing && clip != null && (loop || Elapsed < clip.length); }
        }

        /// <summary>Seconds into the clip; 0 when not playing.</summary>
        public float time
        {
            get
            {
                if (!isPlaying) return 0f;
                return loop && clip.length > 0f ? Mathf.Repeat(Elapsed, clip.length) : Elapsed;
            }
        }

        void OnDisable() { playing = false; }
    }
}
