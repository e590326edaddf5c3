// Stand-in for Unity's built-in components and engine services (not Unity's code): Camera, renderers, Animator, audio, Time, Input, Debug, Screen, Application.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A camera looking along +z; maps world points to screen pixels.</summary>
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.AllObjects)
                {
                    if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() is Camera c && c.enabled)
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        /// <summary>World → pixels (0,0 bottom left); z is the distance in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float halfH = orthographic ? orthographicSize : Math.Max(v.z, 1e-6f) * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float halfW = halfH * aspect;
            return new Vector3((v.x / halfW + 1f) * 0.5f * Screen.width, (v.y / halfH + 1f) * 0.5f * Screen.height, v.z);
        }
    }

    /// <summary>Something drawn in the world.</summary>
    public class Renderer : Component
    {
    }

    /// <summary>Draws a sprite (nothing is drawn here; the values are kept).</summary>
    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
    }

    /// <summary>Plays animation states (nothing is drawn here).</summary>
    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
        {
        }
    }

    /// <summary>Plays a clip (silently): isPlaying is true from Play until Stop.</summary>
    public class AudioSource : Behaviour
    {
        [NonSerialized] bool mPlaying;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying => mPlaying;

        public void Play()
        {
            mPlaying = clip != null;
        }

        public void Stop()
        {
            mPlaying = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
        }
    }

    /// <summary>Alpha and input switches for a UI subtree.</summary>
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool blocksRaycasts { get; set; } = true;
    }

    /// <summary>Fixed-step time: every frame lasts 0.02 s times timeScale.</summary>
    public static class Time
    {
        static double sTime;
        static int sFrame;
        static float sDelta = Engine.Step;

        public static float deltaTime => sDelta;
        public static float fixedDeltaTime { get; set; } = Engine.Step;
        public static float timeScale { get; set; } = 1f;
        internal static double timeAsDouble => sTime;
        public static int frameCount => sFrame;

        internal static void NextFrame()
        {
            sFrame++;
            sDelta = Engine.Step * timeScale;
            sTime += sDelta;
        }

        internal static void Restart()
        {
            sTime = 0;
            sFrame = 0;
            timeScale = 1f;
            fixedDeltaTime = Engine.Step;
            sDelta = Engine.Step;
        }
    }

    /// <summary>Keys pressed through Engine.PressKey.</summary>
    public static class Input
    {
        internal static HashSet<KeyCode> sDown = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => sDown.Contains(key);
    }

    public enum KeyCode
    {
        F1 = 282, F2, F3, F4,
    }

    /// <summary>Logging: one line to standard output per message.</summary>
    public static class Debug
    {
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("[Warning] ", message);
        public static void LogError(object message) => Write("[Error] ", message);

        /// <summary>The exception's type, message and stack, without the reflection frames of the engine's calls.</summary>
        public static void LogException(Exception exception) =>
            LogError(exception.GetType().FullName + ": " + exception.Message + "\n" + string.Join("\n",
                (exception.StackTrace ?? "").Split('\n').Where(l => !l.Contains("System.Reflection.") && !l.Contains("InvokeStub_"))));

        static void Write(string prefix, object message)
        {
            Console.Out.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
        }
    }

    public enum ScreenOrientation
    {
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5,
    }

    /// <summary>The screen: 1080 x 1920 portrait unless SetResolution changes it.</summary>
    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static ScreenOrientation orientation { get; } = ScreenOrientation.Portrait;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    /// <summary>The two languages the game tells apart; every other one is Unknown here.</summary>
    public enum SystemLanguage
    {
        ChineseSimplified, ChineseTraditional, Unknown,
    }

    /// <summary>The running application.</summary>
    public static class Application
    {
        /// <summary>From the process's UI culture: zh-CN/zh-Hans simplified, zh-TW/zh-HK/zh-Hant traditional.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string n = CultureInfo.CurrentUICulture.Name;
                if (n == "zh" || n.StartsWith("zh-"))
                {
                    bool traditional = n.StartsWith("zh-Hant") || n == "zh-TW" || n == "zh-HK" || n == "zh-MO";
                    return traditional ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                }
                return SystemLanguage.Unknown;
            }
        }
    }
}
