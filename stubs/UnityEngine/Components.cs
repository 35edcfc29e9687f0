// Stand-in for the Unity engine: the built-in components the scripts use besides UI (renderers, TextMesh,
// Animator, Animation, AudioSource, Camera). Nothing is drawn, animated or heard: they keep the state the
// scripts set, and the camera maps screen points to the world as an orthographic camera does.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material materialValue;

        public bool enabled { get; set; } = true;

        public Material material
        {
            get { return materialValue ?? (materialValue = new Material { name = "Default-Material" }); }
            set { materialValue = value; }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
    }

    public sealed class ParticleSystemRenderer : Renderer { }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    public sealed class Animator : Behaviour
    {
        public void SetTrigger(string name) { }
        public void SetFloat(string name, float value) { }
    }

    public sealed class Animation : Behaviour
    {
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool Play() { return true; }
        public bool Play(string animation) { return true; }
        public void Stop() { }
    }

    public sealed class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1f;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public void Play() { }
        public void Stop() { }

        public void PlayOneShot(AudioClip clip) { }
    }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        /// <summary>The first enabled camera tagged "MainCamera", else the first enabled one.</summary>
        public static Camera main
        {
            get
            {
                Camera any = null;
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (!c.enabled) continue;
                    if (c.CompareTag("MainCamera")) return c;
                    if (any == null) any = c;
                }
                return any;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float aspect = (float)Screen.width / Screen.height;
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
                p.y + (position.y / Screen.height - 0.5f) * 2 * orthographicSize, p.z + position.z);
        }
    }
}
