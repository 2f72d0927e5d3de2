// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events), audio mixer (UnityEngine.Audio),
// SceneManager (UnityEngine.SceneManagement), TextMeshPro (TMPro) and the third-party Darkbringer
// screen effect (Picturesque.Darkbringer) (none of them the real thing). Controls hold their values;
// the host clicks, types and slides through Host.cs; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (UnityAction a in listeners) a(); }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        float fill = 1;
        public Color color = Color.white;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }

    public class InputField : Behaviour
    {
        public string text = "";
        public UnityEvent onEndEdit = new UnityEvent();
        public void Select() { }
    }

    public class Slider : Behaviour
    {
        public float value;
        public UnityEvent onValueChanged = new UnityEvent();
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Keeps the values set on its exposed parameters.</summary>
    public class AudioMixer : Object
    {
        internal readonly SortedDictionary<string, float> values = new SortedDictionary<string, float>();
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>Rebuilds the named scene from the builder the host registered; asked inside a
        /// frame, it loads when the frame ends.</summary>
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }
}

namespace Picturesque.Darkbringer
{
    /// <summary>A screen effect: a renderer, so only whether it is enabled matters here.</summary>
    public class DarkbringerEffect : MonoBehaviour { }
}
