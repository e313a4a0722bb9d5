// Stand-in for UnityEngine.ParticleSystem: no particles; it only remembers whether it plays.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool m_playing;

        public bool isPlaying { get { return m_playing; } }
        public bool isStopped { get { return !m_playing; } }
        public void Play() { m_playing = true; }
        public void Play(bool withChildren) { Play(); }
        public void Stop() { m_playing = false; }
        public void Stop(bool withChildren) { Stop(); }
        public void Clear() { }
        public void Clear(bool withChildren) { }
    }
}
