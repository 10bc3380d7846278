// Stand-in for Unity's ParticleSystem: written from this project's callers, not from Unity's code.
// No particles are simulated: Emit counts and reports an "effect" happening, Clear empties, enableEmission is kept.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] internal bool m_EnableEmission = true;

        /// <summary>Particles emitted by Emit since this system was made.</summary>
        [NonSerialized] public int emitted;

        /// <summary>Particles emitted since the last Clear.</summary>
        [NonSerialized] public int alive;

        [Obsolete("Obsolete in Unity; kept because the callers use it.")]
        public bool enableEmission { get { return m_EnableEmission; } set { m_EnableEmission = value; } }

        public void Emit(int count)
        {
            emitted += count;
            alive += count;
            Engine.Report("effect", name);
        }

        public void Clear() { alive = 0; }
    }
}
