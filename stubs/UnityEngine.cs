// Stand-in for the Unity engine's scripting API (UnityEngine): objects, components, maths, time,
// audio, textures and preferences, with only the members that src/ and the example use. Not Unity:
// the frame loop that drives it is in EngineLoop.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string mName = "";
        internal bool destroyed;

        public virtual string name { get { return mName; } set { mName = value; } }

        public static implicit operator bool(Object o) { return o != null && !o.destroyed; }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

        public override string ToString() { return name; }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (!was && activeInHierarchy)
                EngineLoop.AwakeTree(this);
            else if (was && !activeInHierarchy)
                EngineLoop.StopInactiveCoroutines();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (EngineLoop.InScene(this) && activeInHierarchy)
                EngineLoop.AwakeTree(this);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            found.AddRange(go.components.OfType<T>());
            foreach (var child in go.transform.children.ToArray())
                Collect(child.gameObject, includeInactive, found);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Transform : Component
    {
        Transform mParent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return mParent; }
            set
            {
                if (mParent != null)
                    mParent.children.Remove(this);
                mParent = value;
                if (value != null)
                    value.children.Add(this);
            }
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineLoop.StartCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { EngineLoop.StopCoroutine(routine); }
    }

    public class Camera : Behaviour { }
    public class Collider : Behaviour { }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float resumeAt;
        internal int resumeFrame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }
        public static Color grey { get { return gray; } }
        public static Color green { get { return new Color(0, 1, 0); } }
        public float grayscale { get { return 0.299f * r + 0.587f * g + 0.114f * b; } }
        public static Color operator *(Color x, Color y) { return new Color(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a); }
        public static Color operator *(Color x, float f) { return new Color(x.r * f, x.g * f, x.b * f, x.a * f); }

        public static Color HSVToRGB(float h, float s, float v)
        {
            float f = h * 6f - (float)Math.Floor(h * 6f);
            float p = v * (1 - s), q = v * (1 - f * s), t = v * (1 - (1 - f) * s);
            switch ((int)Math.Floor(h * 6f) % 6)
            {
                case 0: return new Color(v, t, p);
                case 1: return new Color(q, v, p);
                case 2: return new Color(p, v, t);
                case 3: return new Color(p, q, v);
                case 4: return new Color(t, p, v);
                default: return new Color(v, p, q);
            }
        }

        public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
    }

    public static class Mathf
    {
        public static int Clamp(int value, int min, int max) { return Math.Max(min, Math.Min(max, value)); }
        public static float Clamp01(float value) { return Math.Max(0f, Math.Min(1f, value)); }
        public static int Max(int a, int b) { return Math.Max(a, b); }
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static int Abs(int value) { return Math.Abs(value); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();

        /// <summary>Excludes max, as Unity's int overload does.</summary>
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                while (v.x * v.x + v.y * v.y + v.z * v.z > 1f);
                return v;
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) { EngineLoop.Record("log: " + message); }
        public static void LogError(object message) { EngineLoop.Record("error: " + message); }
    }

    public static class Application
    {
        public static void OpenURL(string url) { EngineLoop.Record("url: " + url); }
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    /// <summary>
    /// Keeps its values in a file outside the repository (FilePath; the ZOMBIESLAM_PREFS variable
    /// or ~/.zombieslam/playerprefs), read on first use and written by Save.
    /// </summary>
    public static class PlayerPrefs
    {
        public static string FilePath = Environment.GetEnvironmentVariable("ZOMBIESLAM_PREFS")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".zombieslam", "playerprefs");
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, int>();
                    if (File.Exists(FilePath))
                        foreach (var line in File.ReadAllLines(FilePath).Where(l => l.Contains('=')))
                            values[line.Substring(0, line.IndexOf('='))] = int.Parse(line.Substring(line.IndexOf('=') + 1));
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out var v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value; }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllLines(FilePath, Values.Select(kv => kv.Key + "=" + kv.Value));
        }

        /// <summary>Forgets what is in memory, as a new start of the program does.</summary>
        internal static void Forget() { values = null; }
    }

    public class AudioClip : Object
    {
        public float length;
        /// <summary>What GetData returns; a blank placeholder has none, which reads as silence.</summary>
        public float[] samples = new float[0];

        public AudioClip(string name, float length) { this.name = name; this.length = length; }
        public bool LoadAudioData() { return true; }

        public bool GetData(float[] data, int offsetSamples)
        {
            for (int i = 0; i < data.Length; i++)
                data[i] = offsetSamples + i < samples.Length ? samples[offsetSamples + i] : 0f;
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        float mVolume = 1f;
        public AudioClip clip;
        public Audio.AudioMixerGroup outputAudioMixerGroup;

        public float volume
        {
            get { return mVolume; }
            set { mVolume = value; EngineLoop.Record("volume " + name + ": " + value); }
        }

        public void PlayOneShot(AudioClip clip) { EngineLoop.Record("voice: " + clip.name); }
        public void Play() { EngineLoop.Record("voice: " + (clip == null ? "none" : clip.name)); }
        public void Stop() { }
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip;
    }

    /// <summary>Plays a state by picking the clip of that name from clips.</summary>
    public class Animator : Behaviour
    {
        public List<AnimationClip> clips = new List<AnimationClip>();
        AnimationClip current;

        public void Play(string stateName)
        {
            current = clips.Find(c => c.name == stateName);
            EngineLoop.Record("animation " + name + ": " + stateName);
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            return new[] { new AnimatorClipInfo { clip = current } };
        }
    }

    public class Texture : Object { }

    /// <summary>Keeps its pixels; coordinates outside the texture are ignored.</summary>
    public class Texture2D : Texture
    {
        public readonly int width, height;
        readonly Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixels(Color[] colors, int miplevel) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && x < width && y >= 0 && y < height)
                pixels[y * width + x] = color;
        }

        public Color GetPixel(int x, int y) { return pixels[y * width + x]; }
        public void Apply() { }
    }

    public class Font : Object
    {
        public string[] fontNames = new string[0];
    }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
    public class AudioMixerSnapshot : Object { }

    public class AudioMixer : Object
    {
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            EngineLoop.Record("mixer " + name + ": " + string.Join(", ", snapshots.Select(s => s == null ? "none" : s.name)));
        }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            EngineLoop.Record("analytics: " + customEventName + " {" + string.Join(", ", eventData.Select(kv => kv.Key + "=" + kv.Value)) + "}");
        }
    }
}

namespace UnityEngine.U2D
{
    /// <summary>Only so that the namespace, which ZombieSlamGame.cs imports, exists.</summary>
    public class SpriteAtlas : Object { }
}
