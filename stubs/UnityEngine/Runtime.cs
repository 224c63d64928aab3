// Stand-in for the Unity engine: time, input, logging, quitting, screenshots and scene loading,
// with only the members that the game's scripts call. The host sets the inputs through EngineHost.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static double _time;
        internal static double _levelLoadTime;
        internal static float _deltaTime;

        public static float time
        {
            get { return (float)_time; }
        }

        public static float deltaTime
        {
            get { return _deltaTime; }
        }

        // Restarts at each scene load.
        public static float timeSinceLevelLoad
        {
            get { return (float)(_time - _levelLoadTime); }
        }

        public static float timeScale { get; set; } = 1;
    }

    public enum KeyCode
    {
        None,
        F12
    }

    public static class Input
    {
        internal static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        private static readonly HashSet<string> _held = new HashSet<string>();
        private static HashSet<string> _pressed = new HashSet<string>();
        private static HashSet<string> _down = new HashSet<string>();

        public static float GetAxis(string axisName)
        {
            return _axes.TryGetValue(axisName, out float value) ? value : 0;
        }

        // True only in the frame that the key goes down.
        public static bool GetKeyDown(KeyCode key)
        {
            return _down.Contains("KeyCode." + key);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return _down.Contains(buttonName);
        }

        internal static void Press(string name, bool down)
        {
            if (!down)
            {
                _held.Remove(name);
            }
            else if (_held.Add(name))
            {
                _pressed.Add(name);
            }
        }

        internal static void NextFrame()
        {
            _down = _pressed;
            _pressed = new HashSet<string>();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        // Asks the host to stop; EngineHost.quitCount tells it.
        public static void Quit()
        {
            EngineHost.quitCount++;
        }
    }

    public static class ScreenCapture
    {
        // A blank 1x1 PNG: no renderer is rebuilt, so there is no picture to save.
        private static readonly byte[] _blankPng =
        {
            0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0x00, 0x00, 0x00, 0x0D, 0x49, 0x48, 0x44, 0x52,
            0x00, 0x00, 0x00, 0x01, 0x00, 0x00, 0x00, 0x01, 0x08, 0x06, 0x00, 0x00, 0x00, 0x1F, 0x15, 0xC4,
            0x89, 0x00, 0x00, 0x00, 0x0B, 0x49, 0x44, 0x41, 0x54, 0x78, 0xDA, 0x63, 0x60, 0x00, 0x02, 0x00,
            0x00, 0x05, 0x00, 0x01, 0xE9, 0xFA, 0xDC, 0xD8, 0x00, 0x00, 0x00, 0x00, 0x49, 0x45, 0x4E, 0x44,
            0xAE, 0x42, 0x60, 0x82
        };

        public static void CaptureScreenshot(string filename, int superSize)
        {
            File.WriteAllBytes(filename, _blankPng);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : Attribute
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Unity loads the scene at the end of the frame; so does EngineHost.Step.
        public static void LoadScene(int sceneBuildIndex)
        {
            EngineHost.RequestScene(sceneBuildIndex);
        }
    }
}
