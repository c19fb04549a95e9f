/*
 * Enumerates difficulty levels, with None as the default value 0.
 */
using UnityEngine;
namespace MelsaVo
{
    public enum Difficulty
    {
        None,
        Casual,
        Advenced
    }
}
