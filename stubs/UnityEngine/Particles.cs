// Stand-in for Unity's ParticleSystem: written from this project's callers, not from Unity's code.
// No particles are simulated: Emit counts and reports an "effect" happening, Clear empties, enableEmission is kept.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [SerializeField] internal bool m_EnableEmission = true;

        /// <summary>Particles emitted since the last Clear.</summary>
        [NonSerialized] public int particleCount;

        [Obsolete("Obsolete in Unity; kept because the callers use it.")]
        public bool enableEmission { get { return m_EnableEmission; } set { m_EnableEmission = value; } }

        public void Emit(int count)
        {
            particleCount += count;
            Engine.Report("effect", name);
        }

        public void Clear() { particleCount = 0; }
    }
}
