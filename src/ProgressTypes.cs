/*
 * Enumerates progress kinds, with Blank as 0, the default for an unset field.
 */
using UnityEngine;

namespace MelsaVo
{
    public enum ProgressTypes
    {
        Blank,
        Move,
        Show,
        Hide,
    }
}
