/*
 * Keeps one AudioController reachable through the static Instance and alive across scene loads,
 * and every static method goes through Instance's list of entries. Awake initializes each entry.
 * PlaySound starts every entry with the given key, while PauseTrack and ResumeTrack act only on
 * the entries that IsTrack counts as music.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelsaVo
{
    /// <summary>
    /// Plays the game's sounds by AudioKey. Kept across scenes.
    /// </summary>
    public class AudioController : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake, so the static methods need an Awake to have run before they are called.
        /// </summary>
        private static AudioController instance;

        [SerializeField]
        private List<AudioObject> audioObjects;

        public static AudioController Instance { get { return instance; } set { instance = value; } }

        public List<AudioObject> AudioObjects { get { return audioObjects; } set { audioObjects = value; } }

        private void Awake()
        {
            // A later Awake overwrites Instance with the newer component.
            Instance = this;

            for (int i = 0; i < AudioObjects.Count; i++)
            {
                // The list hands out copies of the struct, so the initialized copy is stored back.
                AudioObject audioObject = AudioObjects[i];
                audioObject.Initialize();
                AudioObjects[i] = audioObject;
            }

            DontDestroyOnLoad(gameObject);
        }

        public static void PlaySound(AudioKey key)
        {
            foreach (AudioObject audioObject in Instance.AudioObjects)
            {
                // There is no break, so duplicate keys all play, and a key with no entry plays
                // nothing.
                if (audioObject.Key == key)
                {
                    audioObject.Source.Play();
                }
            }
        }

        /// <summary>
        /// Pauses the music track that plays.
        /// </summary>
        public static void PauseTrack()
        {
            foreach (AudioObject audioObject in Instance.AudioObjects)
            {
                if (IsTrack(audioObject.Key) && audioObject.Source.isPlaying)
                {
                    audioObject.Source.Pause();
                }
            }
        }

        /// <summary>
        /// Resumes a paused music track.
        /// </summary>
        public static void ResumeTrack()
        {
            foreach (AudioObject audioObject in Instance.AudioObjects)
            {
                if (IsTrack(audioObject.Key))
                {
                    audioObject.Source.UnPause();
                }
            }
        }

        private static bool IsTrack(AudioKey key)
        {
            // && binds tighter than ||, so this means TitleTrack, or any key whose value lies from
            // GameplayTrack1 to GameplayTrack4.
            return key == AudioKey.TitleTrack || key >= AudioKey.GameplayTrack1 && key <= AudioKey.GameplayTrack4;
        }
    }
}
