// Stand-in for UnityEngine.AudioSource and AudioListener: no sound; a source plays for its clip's length (placeholder clips last 0 s) or until stopped when looping.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        float m_volume = 1f, m_pitch = 1f, m_start;
        bool m_playing, m_paused, m_playOnAwake = true;

        public AudioClip clip { get; set; }
        public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_pitch; } set { m_pitch = value; } }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get { return m_playOnAwake; } set { m_playOnAwake = value; } }

        public bool isPlaying
        {
            get
            {
                if (!m_playing || m_paused) return false;
                if (loop) return clip != null;
                if (clip == null || Time.time - m_start >= clip.length) m_playing = false;
                return m_playing;
            }
        }

        public void Play() { m_playing = clip != null; m_paused = false; m_start = Time.time; }
        public void Play(ulong delay) { Play(); }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { m_playing = false; m_paused = false; }
        public void Pause() { m_paused = true; }
        public void UnPause() { m_paused = false; }
    }

    public class AudioListener : Behaviour
    {
        static float s_volume = 1f;

        public static float volume { get { return s_volume; } set { s_volume = value; } }
        public static bool pause { get; set; }
    }
}
