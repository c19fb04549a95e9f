/*
 * Lists seven type names as enum members, implicitly numbered 0 through 6.
 */
using UnityEngine;

namespace MelsaVo
{
    public enum DelegatesTypes
    {
        Void,
        Bool,
        Int,
        String,
        Float,
        Double,
        Object
    }
}
