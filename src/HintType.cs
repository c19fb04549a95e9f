/*
 * Enumerates two hint kinds, with the implicit values 0 and 1.
 */
using UnityEngine;

namespace MelsaVo
{
    public enum HintType
    {
        Type_1,
        Type_2
    }
}
