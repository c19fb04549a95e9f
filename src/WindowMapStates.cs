/*
 * Enumerates window map states, with Idle as the default value 0.
 */
using UnityEngine;

namespace MelsaVo
{
    public enum WindowMapStates
    {
        Idle,
        ShowLayer1,
        ShowLayer2,
        ShowMG,
        HideMG,
        HideMGImmediately,
        ShowLayer2Immediately
    }
}
