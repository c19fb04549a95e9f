// Stand-in for the Unity engine: audio. Nothing is heard: an AudioSource keeps whether it plays or is paused,
// its clip and volume, so the host can print it. UnityEngine.Audio holds the mixer group type.
namespace UnityEngine
{
    public sealed class AudioClip : Object { }

    public sealed class AudioSource : Behaviour
    {
        internal AudioClip m_clip;
        internal float m_volume = 1f;
        internal bool m_loop, m_mute, m_playing, m_paused;

        public AudioClip clip { get => m_clip; set => m_clip = value; }
        public float volume { get => m_volume; set => m_volume = Mathf.Clamp01(value); }
        public bool loop { get => m_loop; set => m_loop = value; }
        public bool mute { get => m_mute; set => m_mute = value; }

        public bool isPlaying => m_playing && !m_paused;
        /// <summary>Paused by Pause() and not yet resumed (not a Unity member; for printing and tests).</summary>
        public bool IsPaused => m_playing && m_paused;

        public void Play() { m_playing = true; m_paused = false; }
        public void Pause() { if (m_playing) m_paused = true; }
        public void UnPause() => m_paused = false;
        public void Stop() { m_playing = false; m_paused = false; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}
