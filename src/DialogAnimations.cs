/*
 * Enumerates paired show and hide entries for six characters, coming after Blank.
 */
using UnityEngine;

namespace MelsaVo
{
    public enum DialogAnimations
    {
        Blank,
        Character1Show,
        Character1Hide,
        Character2Show,
        Character2Hide,
        Character3Show,
        Character3Hide,
        Character4Show,
        Character4Hide,
        Character5Show,
        Character5Hide,
        Character6Show,
        Character6Hide,
        /// <summary>
        /// EnumCount has the value 13, the number of members declared before it.
        /// </summary>
        EnumCount
    }
}
