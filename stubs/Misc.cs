// Stand-in for Unity's Time, Input, Screen, Application, Camera, renderers, Animator and audio
// (not Unity). Devices are plain: a sprite or a line draws nothing, a sound plays nothing, and input,
// the screen size and isEditor are set by the host (Host.cs).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; } = Engine.FrameTime;
        public static float time { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float timeScale = 1;
    }

    public enum KeyCode { BackQuote, C, E, K, L, O, P, Q }

    public static class Input
    {
        internal static readonly HashSet<object> held = new HashSet<object>();
        static HashSet<object> before = new HashSet<object>(), last = new HashSet<object>();
        public static Vector3 mousePosition { get; internal set; }

        /// <summary>Keeps what was held in the last frame, so that a change shows for one frame.</summary>
        internal static void NextFrame()
        {
            before = last;
            last = new HashSet<object>(held);
        }

        public static bool GetKey(KeyCode key) => last.Contains(key);
        public static bool GetKeyDown(KeyCode key) => last.Contains(key) && !before.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !last.Contains(key) && before.Contains(key);
        public static bool GetMouseButton(int button) => last.Contains(button);
        public static bool GetMouseButtonUp(int button) => !last.Contains(button) && before.Contains(button);
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
    }

    public static class Application
    {
        public static bool isEditor { get; internal set; }
    }

    /// <summary>An orthographic camera: orthographicSize is half the view's height in world units.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get
            {
                foreach (GameObject g in Engine.objects)
                    if (g.activeInHierarchy && g.CompareTag("MainCamera") && g.GetComponent<Camera>() is Camera c && c.enabled)
                        return c;
                return null;
            }
        }

        float HalfWidth => orthographicSize * Screen.width / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * HalfWidth,
                c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3(((w.x - c.x) / HalfWidth + 1) / 2 * Screen.width,
                ((w.y - c.y) / orthographicSize + 1) / 2 * Screen.height, w.z - c.z);
        }
    }

    public class SpriteRenderer : Behaviour
    {
        public bool flipY;
    }

    public class LineRenderer : Behaviour
    {
        public float startWidth;
        Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
    }

    /// <summary>Remembers the state last played and the values set; it animates nothing.</summary>
    public class Animator : Behaviour
    {
        public string state { get; private set; } = "";
        [System.NonSerialized] internal readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        public void Play(string stateName) => state = stateName;
        public void SetInteger(string name, int value) => integers[name] = value;
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public void Play() { }
        public void PlayOneShot(AudioClip clip) { }
    }
}
