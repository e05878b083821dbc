// Small helpers for the scene builders: objects, UI elements and the inspector's wiring, made in code.
using System;
using StandIn;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// Each helper creates new objects in the open scene. Only Trigger looks for something already
    /// there: it reuses the EventTrigger an object already has.
    /// </summary>
    internal static class Build
    {
        /// <summary>
        /// The parent is set with worldPositionStays false, so the new object keeps its default
        /// local position, rotation and scale under the parent. With no parent it stays a root
        /// object.
        /// </summary>
        public static GameObject Go(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        public static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component =>
            Go(name, parent, active).AddComponent<T>();

        /// <summary>
        /// Adding a RectTransform replaces the plain Transform Unity gives every new object, so UI
        /// components added afterwards lay out as UI.
        /// </summary>
        public static GameObject Ui(string name, Transform parent, bool active = true)
        {
            var go = Go(name, parent, active);
            go.AddComponent<RectTransform>();
            return go;
        }

        public static Text Text(string name, Transform parent, string text = "", bool active = true)
        {
            var t = Ui(name, parent, active).AddComponent<Text>();
            t.text = text;
            return t;
        }

        /// <summary>
        /// The sprite is looked up through Engine.Art only when a name is given, and the colour is
        /// set only when one is passed. Otherwise the Image keeps its defaults.
        /// </summary>
        public static Image Image(string name, Transform parent, string sprite = null, Color? color = null, bool active = true)
        {
            var i = Ui(name, parent, active).AddComponent<Image>();
            if (sprite != null) i.sprite = Engine.Art<Sprite>(sprite);
            if (color.HasValue) i.color = color.Value;
            return i;
        }

        /// <summary>A canvas filling the 1280x720 screen, as a Screen Space Overlay canvas does.</summary>
        public static Canvas Canvas(string name, Transform parent = null)
        {
            // The size is read from Screen once, when the canvas is made. A 1280x720 screen gives
            // a 1280x720 rect centred at local (640, 360).
            var go = Ui(name, parent);
            var rt = (RectTransform)go.transform;
            rt.sizeDelta = new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height);
            rt.localPosition = new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0);
            return go.AddComponent<Canvas>();
        }

        /// <summary>A button with a text label whose OnClick calls the method, as set in the inspector.</summary>
        public static Button Button(string name, Transform parent, string label, Object target = null, string method = null)
        {
            var b = Ui(name, parent).AddComponent<Button>();
            // The label is the button's first child and is named "Text", so
            // GetComponentInChildren<Text> on the button finds it before any Text added later.
            Text("Text", b.transform, label);
            if (target != null) OnClick(b, target, method);
            return b;
        }

        /// <summary>
        /// The call is stored as a persistent listener, the kind the inspector writes, rather than
        /// one added with AddListener at run time.
        /// </summary>
        public static void OnClick(Button button, Object target, string method) =>
            button.onClick.AddPersistentListener(target, method);

        /// <summary>An EventTrigger entry calling the method with the event data, as set in the inspector.</summary>
        public static void Trigger(GameObject go, EventTriggerType type, Object target, string method)
        {
            // Reusing an existing EventTrigger lets several calls pile up on one component, one
            // entry each. Two Cancel calls make two separate Cancel entries.
            var trigger = go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>();
            var entry = new EventTrigger.Entry { eventID = type };
            entry.callback.AddPersistentListener(target, method);
            trigger.triggers.Add(entry);
        }

        /// <summary>
        /// A load that finds nothing throws an error naming the path, instead of handing back null.
        /// </summary>
        public static T Asset<T>(string path) where T : Object =>
            Resources.Load<T>(path) ?? throw new InvalidOperationException($"asset {path} missing");

        /// <summary>
        /// Sprite and Clip are shorthands for Engine.Art with the type fixed.
        /// </summary>
        public static Sprite Sprite(string name) => Engine.Art<Sprite>(name);

        public static AudioClip Clip(string name) => Engine.Art<AudioClip>(name);
    }
}
