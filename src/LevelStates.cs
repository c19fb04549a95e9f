/*
 * Enumerates four level states, numbered 0 through 3, with Closed as the default.
 */
using UnityEngine;

namespace MelsaVo
{
    public enum LevelStates
    {
        Closed,
        Available,
        Passed,
        IsOpen
    }
}
