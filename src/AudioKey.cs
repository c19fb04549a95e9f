/*
 * Declares the keys that name sound entries as an enum; this file holds only the keys, not any
 * playback or mixer code.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace MelsaVo
{
    public enum AudioKey
    {
        /// <summary>
        /// Blank is the first member, so it has the underlying value 0 and is what an unassigned
        /// AudioKey field holds.
        /// </summary>
        Blank,
        Click,
        TitleTrack,
        GameplayTrack1,
        GameplayTrack2,
        GameplayTrack3,
        GameplayTrack4,
        LevelComplete,
        Gameover,
        Hint1,
        Hint2,
        HintReady,
        Coin,
        Cell,
        Mistake,
        Bonus,
        ColorComplete,
        Hit,
        EnableObject,
        Star1,
        Star2,
        Star3,
        TitleExtraEffect1,
        TitleExtraEffect2
    }
}
