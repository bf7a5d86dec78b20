// A plain stand-in for the Unity engine, which these machines lack: only the members that the game's scripts
// and its host program call. Nothing is drawn; physics and the device are not rebuilt.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 right => new Vector3(1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 back => new Vector3(0, 0, -1);
        public float magnitude => MathF.Sqrt(Dot(this, this));
        public Vector3 normalized => this / magnitude;
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static Vector3 MoveTowards(Vector3 from, Vector3 to, float step)
        {
            var d = to + from * -1;
            return d.magnitude <= step ? to : from + d / d.magnitude * step;
        }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public static Vector3 operator /(Vector3 a, float f) => a * (1 / f);
        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Quaternion
    {
        public N.Quaternion q;
        public static Quaternion identity => new Quaternion { q = N.Quaternion.Identity };
        public static Quaternion AngleAxis(float degrees, Vector3 axis) =>
            new Quaternion { q = N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(new N.Vector3(axis.x, axis.y, axis.z)), degrees * MathF.PI / 180) };
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => new Quaternion { q = N.Quaternion.Lerp(a.q, b.q, Math.Clamp(t, 0, 1)) };
    }

    public static class Mathf
    {
        public const float Rad2Deg = 57.29578f;
        public static float Sign(float f) => f >= 0 ? 1 : -1;
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color gray => new Color(.5f, .5f, .5f);
        /// <summary>
        /// The format here is "#RRGGBBAA" in hex, unlike Unity, which prints "RGBA(r, g, b, a)"
        /// with decimals.
        /// </summary>
        public override string ToString() => "#" + string.Concat(new[] { r, g, b, a }.Select(v => ((int)MathF.Round(v * 255)).ToString("X2")));
    }

    public static class ColorUtility
    {
        public static bool TryParseHtmlString(string s, out Color c)
        {
            c = default;
            if (s?.Length is not (7 or 9) || s[0] != '#' || !uint.TryParse(s[1..], NumberStyles.AllowHexSpecifier, null, out var n)) return false;
            if (s.Length == 7) n = n << 8 | 255;
            c = new Color((n >> 24) / 255f, (n >> 16 & 255) / 255f, (n >> 8 & 255) / 255f, (n & 255) / 255f);
            return true;
        }
    }

    public class GameObject
    {
        public string name, tag;
        public bool activeSelf = true;
        public Transform transform;
        public List<Component> components = new();
        // Every object carries a RectTransform here, so that UI objects need no kind of their own.
        public GameObject(string name, string tag = "Untagged", GameObject parent = null)
        {
            this.name = name;
            this.tag = tag;
            transform = AddComponent<RectTransform>();
            transform.parent = parent?.transform;
            parent?.transform.children.Add(transform);
            SceneManager.objects.Add(this);
        }
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => activeSelf = value;
        public bool CompareTag(string t) => tag == t;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }
        public void SendMessage(string method, object value)
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToList()) b.Call(method, value);
        }
        public static GameObject[] FindGameObjectsWithTag(string t) => SceneManager.objects.Where(o => o.activeInHierarchy && o.CompareTag(t)).ToArray();
        /// <summary>
        /// A tag that no object has gives null here, as in Unity, but an undefined tag also gives
        /// null in this stub, where Unity throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string t) => FindGameObjectsWithTag(t).FirstOrDefault();
    }

    public class Component
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component { public bool enabled = true; }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        // The engine calls its messages by name, private methods too.
        internal void Call(string method, params object[] args) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Transform parent;
        public List<Transform> children = new();
        public Transform GetChild(int index) => children[index];
    }

    public class RectTransform : Transform { public Vector2 sizeDelta, anchoredPosition; }
    public class SpriteRenderer : Behaviour { public Color color; }
    public class Collider2D : Behaviour { }
    public class EdgeCollider2D : Collider2D { public Vector2[] points; }
    public class Camera : Behaviour { }

    public class ParticleSystem : Component
    {
        public Color startColor;
        public bool isPlaying;
        public void Play() => isPlaying = true;
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The camera and the rectangle's size and pivot are ignored, and the result is always
        /// true; Unity projects through the camera and returns false when the point can't be placed
        /// in the rectangle's plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera camera, out Vector2 local)
        {
            local = new Vector2(screenPoint.x - rect.position.x, screenPoint.y - rect.position.y);
            return true;
        }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static HashSet<KeyCode> keys = new();
        public static Dictionary<string, float> axes = new();
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// An unknown axis name reads 0 here, unlike Unity, which throws for an axis that is not
        /// set up.
        /// </summary>
        public static float GetAxis(string name) => axes.GetValueOrDefault(name);
    }

    /// <summary>
    /// Each frame lasts a fixed 1/64 second here, where Unity measures the real frame time.
    /// </summary>
    public static class Time { public static float deltaTime = 1 / 64f; }

    public static class Application
    {
        public static int loadedLevel;
        public static bool quit;
        public static void Quit() => quit = true;
    }

    public static class PlayerPrefs
    {
        public static string file = "playerprefs.txt";
        static Dictionary<string, string> prefs;
        static PlayerPrefs() => Load();
        public static void Load() => prefs = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new();
        public static int GetInt(string key) => int.TryParse(GetString(key), out var v) ? v : 0;
        public static string GetString(string key) => prefs.GetValueOrDefault(key, "");
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        public static void SetString(string key, string value) => prefs[key] = value;
        public static void Save() => File.WriteAllLines(file, prefs.Select(p => p.Key + "\t" + p.Value));
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = new Color(1, 1, 1);
        public float alpha = 1;
        float from, to = 1, time, duration;
        public RectTransform rectTransform => (RectTransform)transform;
        /// <summary>
        /// The fade advances only in this stub's Update calls, by the fixed deltaTime, and
        /// ignoreTimeScale is ignored.
        /// </summary>
        public void CrossFadeAlpha(float target, float seconds, bool ignoreTimeScale)
        {
            (from, to, time, duration) = (alpha, target, 0, seconds);
            if (seconds <= 0) alpha = target;
        }
        protected void Update()
        {
            if (alpha != to) alpha = from + (to - from) * Math.Min(1, (time += Time.deltaTime) / duration);
        }
    }

    public class Text : Graphic { public string text; }
    public class Image : Graphic { }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { public Vector2 position; public Camera pressEventCamera; }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static Action[] scenes;
        public static List<GameObject> objects = new();
        static int next = -1;
        public static void LoadScene(int index) => next = index;

        // One frame: a scene asked for since the last frame replaces the loaded one first, then Start runs once
        // for each enabled script on an active object, then Update, then LateUpdate.
        public static void Frame()
        {
            if (next >= 0)
            {
                objects.Clear();
                Application.loadedLevel = next;
                next = -1;
                scenes[Application.loadedLevel]();
            }
            foreach (var step in new[] { "Start", "Update", "LateUpdate" })
                foreach (var b in objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList())
                    if (b.enabled && b.started == (step != "Start"))
                    {
                        b.started = true;
                        b.Call(step);
                    }
            Input.keys.Clear();
        }
    }
}
