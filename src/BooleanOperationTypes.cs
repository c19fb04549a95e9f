/*
 * Lists five comparison kinds as enum members, implicitly numbered 0 through 4.
 */
using UnityEngine;

namespace MelsaVo
{
    public enum BooleanOperationTypes
    {
        Greater,
        Less,
        Equal,
        GreaterOrEqual,
        LessOrEqual,
    }
}
