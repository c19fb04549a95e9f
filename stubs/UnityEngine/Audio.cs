// Stand-in for the Unity engine: audio. Nothing is heard: an AudioSource keeps whether it plays or is paused,
// and its volume, so the host can print it. UnityEngine.Audio is here for the scripts that name it.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        internal float m_volume = 1f;
        internal bool m_playing, m_paused;

        public float volume { get => m_volume; set => m_volume = Mathf.Clamp01(value); }

        public bool isPlaying => m_playing && !m_paused;
        /// <summary>Paused by Pause() and not yet resumed (not a Unity member; for printing and tests).</summary>
        public bool IsPaused => m_playing && m_paused;

        public void Play() { m_playing = true; m_paused = false; }
        public void Pause() { if (m_playing) m_paused = true; }
        public void UnPause() => m_paused = false;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}
