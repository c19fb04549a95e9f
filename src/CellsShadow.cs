/*
 * Sizes and places a shadow rectangle by setting its RectTransform size and local position.
 */
using UnityEngine;

namespace MelsaVo
{
    public class CellsShadow : MonoBehaviour
    {
        public void Initialize(Vector2 size, Vector3 position)
        {
            gameObject.GetComponent<RectTransform>().sizeDelta = size;
            gameObject.transform.localPosition = position;
        }
    }
}
