// Stand-in for the Unity engine (own code, not Unity's): value types, static services and attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's value types and static services; time, input, logging and quitting read or
    /// set Engine's shared state, and PlayerPrefs keeps values in memory until Save writes them to
    /// Engine.PrefsFile.
    /// </summary>
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);

        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1f, 1f, 1f);
        public static Color black => new Color(0f, 0f, 0f);
        public static Color red => new Color(1f, 0f, 0f);
        public static Color green => new Color(0f, 1f, 0f);
        public static Color blue => new Color(0f, 0f, 1f);
        public static Color yellow => new Color(1f, 0.92f, 0.016f);
        public static Color cyan => new Color(0f, 1f, 1f);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f);

        // Equal where the components differ by less than a tiny tolerance.
        public static bool operator ==(Color p, Color q)
        {
            float dr = p.r - q.r, dg = p.g - q.g, db = p.b - q.b, da = p.a - q.a;
            return dr * dr + dg * dg + db * db + da * da < 1e-10f;
        }

        public static bool operator !=(Color p, Color q) => !(p == q);

        public override bool Equals(object other) => other is Color c && this == c;

        /// <summary>
        /// A fixed hash here, unlike Unity, which hashes the components.
        /// </summary>
        public override int GetHashCode() => 0;

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F2}, {1:F2}, {2:F2}, {3:F2})", r, g, b, a);
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
    }

    public struct Resolution
    {
        public int width, height, refreshRate;
    }

    public enum KeyCode
    {
        None, Return, Escape, Space
    }

    public enum CursorLockMode
    {
        None, Locked
    }

    public static class Time
    {
        public static float deltaTime => Engine.DeltaTime;
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)(Math.PI / 180.0);
        public const float Rad2Deg = (float)(180.0 / Math.PI);

        public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        // Both ends included.
        public static float Range(float min, float max) => min + (max - min) * Math.Min(1f, generator.Next() / (float)(int.MaxValue - 1));
    }

    public static class Input
    {
        /// <summary>
        /// An unknown axis reads 0 here, whereas Unity throws an ArgumentException.
        /// </summary>
        public static float GetAxis(string axisName) => Engine.axes.TryGetValue(axisName, out float v) ? v : 0f;

        public static bool GetKey(KeyCode key) => Engine.held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => Engine.down.Contains(key);

        public static bool anyKeyDown => Engine.down.Count > 0;
    }

    public static class Cursor
    {
        public static CursorLockMode lockState;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log(message?.ToString());

        /// <summary>
        /// Adds a text prefix that Unity's LogWarning does not.
        /// </summary>
        public static void LogWarning(object message) => Engine.Log("Warning: " + message);
    }

    public static class Application
    {
        /// <summary>
        /// Only sets a flag; Unity's Quit shuts the player down.
        /// </summary>
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class Screen
    {
        // The stand-in display's modes.
        public static Resolution[] resolutions => new[]
        {
            (1024, 768, 60), (1176, 664, 60), (1280, 720, 60), (1280, 720, 144), (1366, 768, 60),
            (1600, 900, 60), (1600, 900, 144), (1920, 1080, 60), (1920, 1080, 144),
        }.Select(m => new Resolution { width = m.Item1, height = m.Item2, refreshRate = m.Item3 }).ToArray();

        /// <summary>
        /// Reads 0 until SetResolution is called, unlike Unity, which reports the window's width.
        /// </summary>
        public static int width { get; private set; }

        public static int height { get; private set; }

        public static bool fullScreen { get; set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class QualitySettings
    {
        static int level;

        public static void SetQualityLevel(int index) => level = index;

        public static int GetQualityLevel() => level;
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static string GetString(string key) => values.TryGetValue(key, out object v) && v is string s ? s : "";

        public static int GetInt(string key) => values.TryGetValue(key, out object v) && v is int i ? i : 0;

        public static float GetFloat(string key) => values.TryGetValue(key, out object v) && v is float f ? f : 0f;

        public static void SetString(string key, string value) => values[key] = value;

        public static void SetInt(string key, int value) => values[key] = value;

        public static void SetFloat(string key, float value) => values[key] = value;

        // One line a key: type letter, key and value, separated by tabs.
        public static void Save()
        {
            if (Engine.PrefsFile == null)
                return;
            File.WriteAllLines(Engine.PrefsFile, values.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + p.Key + "\t"
                + (p.Value is float f ? f.ToString(CultureInfo.InvariantCulture) : p.Value.ToString().Replace("\n", "\\n"))));
        }
    }

    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }

    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header is dropped; Unity keeps it in a field.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// Min and max are dropped; Unity keeps them in fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
    }
}
