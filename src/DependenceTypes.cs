/*
 * Enumerates the seven combinations of the X, Y and Z axes, with single axes before pairs.
 */
using UnityEngine;

namespace MelsaVo
{
    public enum DependenceTypes
    {
        X,
        Y,
        Z,
        XY,
        XZ,
        YZ,
        XYZ
    }
}
