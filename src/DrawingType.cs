/*
 * Enumerates drawing modes, with None as 0 and so the default value.
 */
using UnityEngine;

namespace MelsaVo
{
    public enum DrawingType
    {
        None,
        Paint,
        Cross
    }
}
