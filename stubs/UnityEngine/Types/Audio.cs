// Stand-in for UnityEngine.AudioSource and AudioListener: no sound; a source keeps its settings.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        float m_volume = 1f, m_pitch = 1f;

        public AudioClip clip { get; set; }
        public float volume { get { return m_volume; } set { m_volume = Mathf.Clamp01(value); } }
        public float pitch { get { return m_pitch; } set { m_pitch = value; } }
        public bool loop { get; set; }
        public bool mute { get; set; }

        /// <summary>
        /// Plays nothing, unlike Unity, which starts the clip.
        /// </summary>
        public void Play() { }
        public void Stop() { }
    }

    public class AudioListener : Behaviour
    {
        static float s_volume = 1f;

        public static float volume { get { return s_volume; } set { s_volume = value; } }
    }
}
