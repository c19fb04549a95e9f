/*
 * Serializable binding of an audio key to an AudioSource, plus a stored volume.
 */
using UnityEngine;

namespace MelsaVo
{
    [System.Serializable]
    public struct AudioObject
    {
        [SerializeField]
        private AudioKey key;
        [SerializeField]
        private AudioSource source;
        [SerializeField]
        private float volume;

        public AudioKey Key { get => key; set => key = value; }
        public AudioSource Source { get => source; set => source = value; }
        public float Volume { get => volume; set => volume = value; }

        /// <summary>
        /// Copies the source's current volume into Volume; because this is a struct, only the
        /// instance it is called on changes, not copies of it.
        /// </summary>
        public void Initialize()
        {
            Volume = Source.volume;
        }
    }
}
