// Stand-in for the Unity engine: renderers, 2D colliders and the camera. They draw nothing; they keep what is set
// on them so the host can print it. An enabled Collider2D makes its object receive the mouse messages.
namespace UnityEngine
{
    public class Renderer : Component
    {
        internal bool m_enabled = true;
        internal string m_sortingLayerName = "Default";
        internal int m_sortingOrder;

        public bool enabled { get => m_enabled; set => m_enabled = value; }
        public string sortingLayerName { get => m_sortingLayerName; set => m_sortingLayerName = value; }
        public int sortingOrder { get => m_sortingOrder; set => m_sortingOrder = value; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        internal Sprite m_sprite;
        internal Color m_color = Color.white;
        internal Vector2 m_size = new Vector2(1, 1);

        public Sprite sprite { get => m_sprite; set => m_sprite = value; }
        public Color color { get => m_color; set => m_color = value; }
        public Vector2 size { get => m_size; set => m_size = value; }
    }

    public class Collider2D : Behaviour { }

    public sealed class BoxCollider2D : Collider2D
    {
        internal Vector2 m_size = new Vector2(1, 1);
        public Vector2 size { get => m_size; set => m_size = value; }
    }

    public sealed class Camera : Behaviour
    {
        internal float m_orthographicSize = 5f;

        public float orthographicSize { get => m_orthographicSize; set => m_orthographicSize = value; }
    }
}
