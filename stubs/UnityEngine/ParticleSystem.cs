// Stand-in for UnityEngine.ParticleSystem: no particles; keeps whether it plays and emits.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Clear and Simulate do nothing and Play ignores withChildren, where Unity clears, advances or
    /// also plays child systems.
    /// </summary>
    public class ParticleSystem : Component
    {
        private bool emitting = true;
        public bool isPlaying { get; private set; }

        [Obsolete("enableEmission property is deprecated. Use emission.enabled instead.")]
        public bool enableEmission
        {
            get { return emitting; }
            set { emitting = value; }
        }

        [Obsolete("playbackSpeed property is deprecated. Use main.simulationSpeed instead.")]
        public float playbackSpeed = 1f;

        public void Play()
        {
            isPlaying = true;
        }

        public void Play(bool withChildren)
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void Clear()
        {
        }

        public void Simulate(float t, bool withChildren, bool restart)
        {
        }
    }
}
