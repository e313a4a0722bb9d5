// Stand-in for UnityEngine.ParticleSystem: no particles; it only remembers whether it plays.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool m_playing;

        public bool isPlaying { get { return m_playing; } }
        public void Play() { m_playing = true; }
        public void Stop() { m_playing = false; }
        public void Clear() { }
    }
}
