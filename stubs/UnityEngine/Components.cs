// Stand-in for Unity's built-in components and assets named by the game (colliders, Rigidbody2D, MeshFilter, SpriteRenderer, AudioSource, AudioClip, Camera, Canvas, ParticleSystem, Sprite, TextAsset, Mesh): plain data holders.
namespace UnityEngine
{
    public class Sprite : Object { }

    public class Mesh : Object { }

    public class TextAsset : Object
    {
        private readonly string m_Text;

        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Text = text; }

        public string text { get { return m_Text; } }
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D { }

    public class Rigidbody2D : Component
    {
        [SerializeField] private float m_GravityScale = 1f;
        [SerializeField] private Vector2 m_Velocity;

        public float gravityScale { get { return m_GravityScale; } set { m_GravityScale = value; } }
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
    }

    public class MeshFilter : Component
    {
        [SerializeField] private Mesh m_Mesh;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
    }

    public class SpriteRenderer : Behaviour
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
    }

    public class AudioClip : Object { }

    /// <summary>Keeps whether it plays; no sound is made, a one-shot clip is printed instead.</summary>
    public class AudioSource : Behaviour
    {
        [SerializeField] private bool m_Mute;

        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }

        public void PlayOneShot(AudioClip clip) { Debug.Log("Sound: " + clip.name); }
    }

    /// <summary>Screen and world coordinates are the same.</summary>
    public class Camera : Behaviour
    {
        /// <summary>The first active, enabled Camera of the scene.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>())
                    if (c.enabled) return c;
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    public class Canvas : Behaviour
    {
        [SerializeField] private bool m_OverrideSorting;
        [SerializeField] private int m_SortingOrder;
        [SerializeField] private string m_SortingLayerName = "Default";

        public bool overrideSorting { get { return m_OverrideSorting; } set { m_OverrideSorting = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value; } }
    }

    public class ParticleSystem : Component { }
}
