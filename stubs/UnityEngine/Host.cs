// Stand-in only: the host's part of the engine, which the start program and the tests drive.
// Registers scenes, runs frames, presses buttons, sets sliders, holds input axes and prints the
// screen; none of it is a member of the real engine.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        public const float VisibleDistance = 300;

        /// <summary>A scene is a builder that makes its objects; it runs when the scene loads.</summary>
        public static void RegisterScene(string name, Action build) => Engine.scenes[name] = build;

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Engine.Frame();
        }

        public static void Seconds(float seconds) => Frames((int)Math.Round(seconds / Time.fixedDeltaTime));

        /// <summary>Exceptions that scripts threw and the engine logged.</summary>
        public static IReadOnlyList<Exception> Exceptions => Engine.exceptions;

        /// <summary>Destroys every object, kept ones too, and drops timers, coroutines and axes.</summary>
        public static void Reset()
        {
            Engine.Clear();
            Input.axes.Clear();
        }

        /// <summary>The first live object of that name, active or not.</summary>
        public static GameObject Find(string name) => Engine.objects.Find(go => go.name == name);

        static T Active<T>(string name) where T : Behaviour
        {
            foreach (GameObject go in Engine.objects)
                if (go.name == name && go.activeInHierarchy && go.GetComponent<T>() is T found && found.enabled) return found;
            return null;
        }

        /// <summary>Clicks the active, interactable button of that name; false when there is none.</summary>
        public static bool Press(string name)
        {
            Button b = Active<Button>(name);
            if (b == null || !b.interactable) return false;
            Engine.Guard(b.onClick.Invoke);
            return true;
        }

        /// <summary>Moves the active slider of that name; false when there is none.</summary>
        public static bool SetSlider(string name, float value)
        {
            Slider s = Active<Slider>(name);
            if (s == null || !s.interactable) return false;
            Engine.Guard(() => s.value = value);
            return true;
        }

        public static void Axis(string name, float value) => Input.axes[name] = value;

        /// <summary>
        /// Every active Text with its text, every active Button (marked when it can't be pressed),
        /// every active Slider with its value, then the named objects with an enabled Renderer in
        /// front of the first active Camera, nearest first.
        /// </summary>
        public static List<string> Screen()
        {
            List<string> lines = new List<string>();
            Camera cam = null;
            foreach (GameObject go in Engine.objects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is Text t && t.enabled) lines.Add(go.name + ": " + t.text.Replace('\n', ' '));
                    else if (c is Button b) lines.Add("[" + go.name + "]" + (b.enabled && b.interactable ? "" : " (disabled)"));
                    else if (c is Slider s) lines.Add(go.name + " = " + s.value.ToString("0.##", CultureInfo.InvariantCulture));
                    else if (c is Camera k && k.enabled && cam == null) cam = k;
                }
            }
            if (cam == null) return lines;
            List<(float, string)> seen = new List<(float, string)>();
            foreach (GameObject go in Engine.objects)
            {
                if (!go.activeInHierarchy || go.name.Length == 0 || !(go.GetComponent<Renderer>() is Renderer r) || !r.enabled) continue;
                Vector3 p = go.transform.position;
                float d = Vector3.Distance(p, cam.transform.position);
                if (d <= VisibleDistance && cam.transform.InverseTransformPoint(p).z > 0) seen.Add((d, go.name));
            }
            seen.Sort((a, b) => a.Item1.CompareTo(b.Item1));
            foreach (var (d, n) in seen) lines.Add("(seen) " + n + " " + d.ToString("0", CultureInfo.InvariantCulture) + " m");
            return lines;
        }
    }
}
