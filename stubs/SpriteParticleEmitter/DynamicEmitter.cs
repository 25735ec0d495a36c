// Stand-in for the Sprite Particle Emitter plugin: an emitter that is played, stopped and given a
// rate; it draws nothing.
using UnityEngine;

namespace SpriteParticleEmitter
{
    public class DynamicEmitter : MonoBehaviour
    {
        public float EmissionRate;

        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }
}
