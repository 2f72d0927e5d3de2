// Stand-in engine's host interface (not Unity): what the engine's editor and player do around the
// scripts. The host registers scene builders, saves prefabs, runs frames, sets the devices (keys,
// mouse, screen, editor flag) and clicks, types into and slides the UI.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>SceneManager.LoadScene(name) builds the scene with this: objects made with
        /// new GameObject while it runs form the scene; Awake comes after it returns.</summary>
        public static void RegisterScene(string name, Action build) => Engine.builders[name] = build;

        /// <summary>Takes the object and its children out of the scene: a template for Instantiate.</summary>
        public static GameObject Prefab(GameObject g)
        {
            Engine.MakePrefab(g);
            return g;
        }

        public static void Frame() => Engine.Frame();
        public static IReadOnlyList<GameObject> SceneObjects => Engine.objects;
        public static IReadOnlyList<string> Errors => Engine.errors;
        public static bool Editor { set => Application.isEditor = value; }

        public static void Screen(int width, int height)
        {
            UnityEngine.Screen.width = width;
            UnityEngine.Screen.height = height;
        }

        public static void Key(KeyCode key, bool down) => Hold(key, down);
        public static void MouseButton(int button, bool down) => Hold(button, down);
        public static void Mouse(float x, float y) => Input.mousePosition = new Vector3(x, y, 0);

        static void Hold(object key, bool down)
        {
            if (down) Input.held.Add(key);
            else Input.held.Remove(key);
        }

        static T Active<T>(string name) where T : Behaviour =>
            Engine.objects.Where(g => g.name == name && g.activeInHierarchy)
                .Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null && c.enabled);

        /// <summary>Clicks the named button: nothing happens on an inactive or non-interactable one.</summary>
        public static bool Click(string name)
        {
            Button b = Active<Button>(name);
            if (b == null || !b.interactable) return false;
            b.onClick.Invoke();
            return true;
        }

        /// <summary>Types the text into the named input field and submits it.</summary>
        public static bool Type(string name, string text)
        {
            InputField f = Active<InputField>(name);
            if (f == null) return false;
            f.text = text;
            f.onEndEdit.Invoke();
            return true;
        }

        public static bool Slide(string name, float value)
        {
            Slider s = Active<Slider>(name);
            if (s == null) return false;
            s.value = value;
            s.onValueChanged.Invoke();
            return true;
        }
    }
}
