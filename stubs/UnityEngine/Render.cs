// Stand-in for UnityEngine's screen, camera, audio and render parts: Screen, Resolution, Camera, AudioSource,
// AudioClip, Material, TextAsset, Renderer/MeshRenderer, Collider/BoxCollider, Gizmos, Handheld,
// EventSystems.EventSystem. Nothing is drawn or heard: Player.Show prints the screen as text.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    // The game's design screen: 1280 x 720, landscape.
    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;

        /// <summary>
        /// Always 1280 x 720, whatever SetResolution set; in Unity this is the display's current
        /// resolution.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = 1280, height = 720 }; } }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2 }

    // An orthographic camera (NGUI style: half height 1 unit unless set).
    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public int cullingMask = -1;
        public float depth;
        public float orthographicSize = 1f;

        public float aspect { get { return Screen.width * rect.width / (Screen.height * rect.height); } }

        // the first enabled camera tagged "MainCamera"
        public static Camera main
        {
            get
            {
                foreach (Camera c in Player.all<Camera>())
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(p.x / (2f * orthographicSize * aspect) + 0.5f, p.y / (2f * orthographicSize) + 0.5f, p.z);
        }
    }

    public class AudioClip : Object
    {
        // blank placeholder clips last a second
        public float length { get { return 1f; } }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool mute;
        bool _playing;
        float _startTime;

        public bool isPlaying
        {
            get { return _playing && clip != null && (loop || Time.unscaledTime < _startTime + clip.length); }
        }

        public void Play()
        {
            _playing = true;
            _startTime = Time.unscaledTime;
        }

        public void Stop() { _playing = false; }
    }

    public class Material : Object
    {
        internal Material(string name) { this.name = name; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; private set; }
    }

    public class Renderer : Behaviour
    {
        Material _material;

        public Material material
        {
            get { return _material ?? (_material = new Material("Default-Material")); }
            set { _material = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Collider : Behaviour { }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public Vector3 center = Vector3.zero;
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        /// <summary>
        /// Draws nothing; Unity draws the line among the gizmos in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public static class Handheld
    {
        /// <summary>
        /// Only logs a line; Unity vibrates the device on phones.
        /// </summary>
        public static void Vibrate() { Debug.Log("Handheld.Vibrate"); }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    // Unity's uGUI: imported by some files, none of its types used.
    internal static class Namespace { }
}
