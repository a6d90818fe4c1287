// Stands in for Unity's engine: Random, Time, Input, Application, Screen, Debug, GUI and Gizmos.
// Nothing draws: GUI.Label only keeps its text for the frame.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random _random = new System.Random();

        public static void InitState(int seed) => _random = new System.Random(seed);

        /// <summary>
        /// Never 1 here, because NextDouble excludes it; Unity's value can return 1.
        /// </summary>
        public static float value => (float)_random.NextDouble();

        /// An int in [min, max).
        public static int Range(int min, int max) => min >= max ? min : _random.Next(min, max);
    }

    public static class Time
    {
        static float _timeScale = 1f;

        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float timeScale { get => _timeScale; set => _timeScale = value; }

        internal static void Advance(float step)
        {
            deltaTime = step * _timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            deltaTime = 0f;
            time = 0f;
            _timeScale = 1f;
        }
    }

    public enum KeyCode
    {
        None,
        LeftShift,
    }

    public static class Input
    {
        internal static bool held;
        internal static bool down;
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        /// <summary>
        /// Only the left button exists here; any other button always reads false.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;

        public static bool GetMouseButtonDown(int button) => button == 0 && down;

        public static bool GetKey(KeyCode key) => keys.Contains(key);

        internal static void Reset()
        {
            held = false;
            down = false;
            keys.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Application
    {
        /// Set by the player.
        public static string persistentDataPath { get; set; } = ".";
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; }

        /// <summary>
        /// Only prints the link; nothing is opened.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);

        internal static readonly List<string> screenshots = new List<string>();

        /// Notes the file; at the end of the frame a blank PNG of the screen's size is written there,
        /// under persistentDataPath.
        public static void CaptureScreenshot(string filename) => screenshots.Add(Path.Combine(persistentDataPath, filename));

        internal static void WriteScreenshots()
        {
            foreach (var path in screenshots) File.WriteAllBytes(path, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
            screenshots.Clear();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed portrait size, whatever the display or window is.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine(message);
    }

    public static class GUI
    {
        internal static readonly List<string> labels = new List<string>();

        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;

        public static void Label(Rect position, string text, GUIStyle style) => labels.Add(text);

        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }
    }
}
