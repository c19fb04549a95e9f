using UnityEngine;

namespace MelsaVo
{
    /// <summary>
    /// Marks the scroll view of the map's levels window.
    /// </summary>
    public class ScrollRectMover : MonoBehaviour
    {
    }
}
