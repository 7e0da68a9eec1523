// Stand-in for the part of the Unity engine (UnityEngine) that the game's scripts call: objects and
// components, the frame loop with its messages and coroutines, time, 2D circle colliders, and the
// math types. It is not Unity, only enough of it for the scripts to run here. Engine is the host's
// side: it empties the world and runs one frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Engine.Frame drives every script in a fixed order each frame. Components not yet seen get
    /// Awake and Start, then every component gets Update and coroutines resume. Next come the
    /// circle-overlap checks that send trigger and collision messages, then the destruction of what
    /// Destroy queued, the scene and ad steps, and the clearing of the tap flag. Messages reach
    /// private methods through Component.Send, and a destroyed object compares equal to null.
    /// </summary>
    public static class Engine
    {
        /// <summary>The scene's objects. A GameObject taken out of this list is an asset (a prefab).</summary>
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        static HashSet<(CircleCollider2D, CircleCollider2D)> contacts = new HashSet<(CircleCollider2D, CircleCollider2D)>();
        internal static int frameCount;

        /// <summary>A fresh world: every object counts as destroyed, and time and ads start over.</summary>
        public static void Reset()
        {
            objects.ForEach(o => o.MarkDestroyed());
            objects.Clear();
            doomed.Clear();
            contacts.Clear();
            Time.time = 0f;
            Time.timeScale = 1f;
            Advertisement.Reset();
            SceneManager.Reset();
        }

        public static void Frame(float realSeconds)
        {
            frameCount++;
            Time.unscaledDeltaTime = realSeconds;
            Time.deltaTime = realSeconds * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var c in Live().Where(c => !c.awoken)) { c.awoken = true; c.Send("Awake"); }
            foreach (var c in Live().Where(c => !c.started)) { c.started = true; c.Send("Start"); }
            foreach (var c in Live()) c.Send("Update");
            foreach (var m in Live().OfType<MonoBehaviour>()) m.ResumeCoroutines();
            Physics();
            Sweep();
            SceneManager.Step();
            Advertisement.Step();
            InputSystem.Pointer.current.press.wasPressedThisFrame = false;
        }

        static List<Component> Live() => objects.Where(o => o.activeSelf).SelectMany(o => o.components).ToList();

        /// <summary>Destroys what Destroy marked, calling OnDestroy first.</summary>
        internal static void Sweep()
        {
            while (doomed.Count > 0)
            {
                var o = doomed[0];
                doomed.RemoveAt(0);
                if (o.destroyed) continue;
                o.components.ToList().ForEach(c => c.Send("OnDestroy"));
                o.MarkDestroyed();
                objects.Remove(o);
            }
        }

        // Circles overlap when their centres are no farther apart than their radii together. A pair
        // with a trigger gets OnTriggerEnter2D and OnTriggerExit2D, two solid ones OnCollisionEnter2D.
        static void Physics()
        {
            // Unity reports 2D contacts only when one of the pair has a Rigidbody2D, and steps
            // physics on its fixed timestep. This stub needs no Rigidbody2D and tests every pair
            // once per rendered frame.
            var colliders = Live().OfType<CircleCollider2D>().ToList();
            var now = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    CircleCollider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || !a.gameObject.activeSelf || !b.gameObject.activeSelf
                        || Vector2.Distance(a.transform.position, b.transform.position) > a.radius + b.radius)
                        continue;
                    now.Add((a, b));
                    if (contacts.Contains((a, b))) continue;
                    if (a.isTrigger || b.isTrigger)
                        Touch(a, b, "OnTriggerEnter2D");
                    else
                    {
                        a.gameObject.SendAll("OnCollisionEnter2D", new Collision2D { collider = b });
                        b.gameObject.SendAll("OnCollisionEnter2D", new Collision2D { collider = a });
                    }
                }
            // Parting, or one side destroyed or deactivated, ends a contact.
            foreach (var (a, b) in contacts.Where(p => !now.Contains(p)).ToList())
                if (a.isTrigger || b.isTrigger)
                    Touch(a, b, "OnTriggerExit2D");
            contacts = now;
        }

        static void Touch(Collider2D a, Collider2D b, string message)
        {
            a.gameObject.SendAll(message, b);
            b.gameObject.SendAll(message, a);
        }
    }

    public class Object
    {
        internal bool destroyed;

        static bool Alive(Object o) => o is not null && !o.destroyed;

        // A destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) => !(Alive(a) || Alive(b)) || ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Copies a GameObject with its components' fields, tag and colliders into the scene.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Unity runs the copy's Awake inside Instantiate and also accepts a component as the
            // original. Here Awake waits for the next Frame, and a non-GameObject original leaves
            // source null, so the next line throws.
            var source = original as GameObject;
            var copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
            copy.components.Clear();
            copy.components.AddRange(source.components.Select(c => c.Clone(copy)));
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy as T;
        }

        /// <summary>Destroys the GameObject at the end of the frame.</summary>
        public static void Destroy(Object obj) => Engine.doomed.Add((GameObject)obj);

        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

        public static T[] FindObjectsByType<T>(FindObjectsInactive findObjectsInactive, FindObjectsSortMode sortMode) where T : Object =>
            Engine.objects.Where(o => findObjectsInactive == FindObjectsInactive.Include || o.activeSelf)
                .SelectMany(o => o.components.Prepend<Object>(o)).OfType<T>().ToArray();

        internal void MarkDestroyed()
        {
            destroyed = true;
            if (this is GameObject o) o.components.ForEach(c => c.destroyed = true);
        }
    }

    public enum FindObjectsInactive { Exclude, Include }
    public enum FindObjectsSortMode { None }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        internal bool kept;
        internal readonly List<Component> components = new List<Component>();

        public bool activeSelf { get; private set; } = true;
        public Transform transform => (Transform)components[0];

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Unity calls Awake on an active object inside AddComponent. Here Awake and Start both
            // wait for the next Engine.Frame.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>Deactivating stops the coroutines of the object's scripts.</summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (!value) components.OfType<MonoBehaviour>().ToList().ForEach(m => m.StopAllCoroutines());
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.Where(o => o.activeSelf && o.CompareTag(tag)).ToArray();

        internal void SendAll(string message, object argument) => components.ToList().ForEach(c => c.Send(message, argument));
    }

    public class Component : Object
    {
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        public GameObject gameObject { get; internal set; }
        internal bool awoken, started;

        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);

        /// <summary>Calls the method of that name, private or public, as Unity sends its messages.</summary>
        internal void Send(string message, object argument = null)
        {
            if (gameObject.destroyed || !gameObject.activeSelf) return;
            var key = (GetType(), message);
            if (!messages.TryGetValue(key, out var method))
                messages[key] = method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null,
                method.GetParameters().Length == 0 ? null : new[] { argument }, null);
        }

        internal Component Clone(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            copy.awoken = copy.started = false;
            if (copy is MonoBehaviour m) m.routines = new List<Coroutine>();
            return copy;
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
    }

    public sealed class Coroutine
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float resumeAt;
        internal int resumeFrame;
    }

    public class MonoBehaviour : Component
    {
        internal List<Coroutine> routines = new List<Coroutine>();

        /// <summary>Runs the routine at once up to its first yield.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine();
            coroutine.stack.Push(routine);
            routines.Add(coroutine);
            Run(coroutine);
            return coroutine;
        }

        public void StopAllCoroutines() => routines.Clear();

        internal void ResumeCoroutines() => routines.ToList().ForEach(Run);

        // null waits for the next frame, WaitForSeconds for scaled time as well, and a nested
        // IEnumerator runs to its end.
        void Run(Coroutine coroutine)
        {
            while (routines.Contains(coroutine) && Time.time >= coroutine.resumeAt && Engine.frameCount >= coroutine.resumeFrame)
            {
                var top = coroutine.stack.Peek();
                if (!top.MoveNext())
                {
                    coroutine.stack.Pop();
                    if (coroutine.stack.Count == 0) routines.Remove(coroutine);
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    coroutine.stack.Push(nested);
                    continue;
                }
                // Unity makes a yielded Coroutine wait for that coroutine to finish. Here anything
                // but an IEnumerator or WaitForSeconds, a Coroutine included, waits one frame.
                coroutine.resumeAt = top.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
                coroutine.resumeFrame = Engine.frameCount + 1;
                return;
            }
        }
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>An orthographic camera; Camera.main is the one on the object tagged MainCamera.</summary>
    public class Camera : Component
    {
        public float orthographicSize = 5f;
        /// <summary>
        /// Unity derives aspect from the screen; this stub fixes it at 16:9.
        /// </summary>
        public float aspect = 16f / 9f;

        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").FirstOrDefault()?.GetComponent<Camera>();

        public Vector3 ViewportToWorldPoint(Vector3 p) => transform.position + new Vector3(
            (p.x - 0.5f) * 2f * orthographicSize * aspect, (p.y - 0.5f) * 2f * orthographicSize, p.z);
    }

    /// <summary>Plays one state at a time; each state is a one-second clip.</summary>
    public class Animator : Component
    {
        string state;
        float normalizedTime;

        public void Play(string stateName)
        {
            state = stateName;
            normalizedTime = 0f;
        }

        // Ends the recorder's playback mode in Unity; nothing is recorded here.
        public void StopPlayback() { }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state, normalizedTime);

        void Update() => normalizedTime += Time.deltaTime;
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        public readonly float normalizedTime;

        public AnimatorStateInfo(string state, float normalizedTime)
        {
            this.state = state;
            this.normalizedTime = normalizedTime;
        }

        public bool IsName(string name) => state == name;
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject => collider.gameObject;
    }

    public class AsyncOperation
    {
        public float progress;
        public bool isDone;
        public bool allowSceneActivation = true;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static float Distance(Vector2 a, Vector2 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this * (1f / magnitude) : zero;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        /// <summary>Degrees about z, then x, then y, in Unity's order.</summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            float h = Mathf.Deg2Rad / 2f;
            Quaternion qx = new Quaternion(MathF.Sin(x * h), 0f, 0f, MathF.Cos(x * h));
            Quaternion qy = new Quaternion(0f, MathF.Sin(y * h), 0f, MathF.Cos(y * h));
            Quaternion qz = new Quaternion(0f, 0f, MathF.Sin(z * h), MathF.Cos(z * h));
            return qy * qx * qz;
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var r = q * new Quaternion(v.x, v.y, v.z, 0f) * new Quaternion(-q.x, -q.y, -q.z, q.w);
            return new Vector3(r.x, r.y, r.z);
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180f;
        public const float Rad2Deg = 180f / MathF.PI;

        public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float Max(float a, float b) => MathF.Max(a, b);
        /// <summary>Halves round to the even neighbour, as in Unity: 5.5 gives 6, 4.5 gives 4.</summary>
        public static int RoundToInt(float f) => (int)MathF.Round(f);
        public static float Sin(float f) => MathF.Sin(f);
        public static float Cos(float f) => MathF.Cos(f);
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
        public static float Exp(float power) => MathF.Exp(power);
        public static float Log10(float f) => MathF.Log10(f);
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed) => generator = new System.Random(seed);
        /// <summary>max is excluded.</summary>
        public static int Range(int min, int max) => generator.Next(min, max);
        /// <summary>
        /// Unity's float Range can return max. NextDouble stays below 1, so here max is never
        /// returned.
        /// </summary>
        public static float Range(float min, float max) => min + (max - min) * value;
        public static float value => (float)generator.NextDouble();
    }

    public static class Time
    {
        /// <summary>
        /// In Unity these are read-only properties apart from timeScale. Here they are plain fields
        /// that Engine.Frame sets and the tests move directly.
        /// </summary>
        public static float deltaTime, unscaledDeltaTime, time;
        public static float timeScale = 1f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color color, float time) { this.color = color; this.time = time; }
    }

    public class Gradient
    {
        public GradientColorKey[] colorKeys = new GradientColorKey[0];

        /// <summary>Blends the two keys around time; outside the keys, the nearest key's colour.</summary>
        public Color Evaluate(float time)
        {
            var keys = colorKeys.OrderBy(k => k.time).ToArray();
            int next = Array.FindIndex(keys, k => k.time >= time);
            if (next <= 0) return keys[next < 0 ? keys.Length - 1 : 0].color;
            GradientColorKey from = keys[next - 1], to = keys[next];
            float t = (time - from.time) / (to.time - from.time);
            return new Color(Mathf.Lerp(from.color.r, to.color.r, t), Mathf.Lerp(from.color.g, to.color.g, t),
                Mathf.Lerp(from.color.b, to.color.b, t), Mathf.Lerp(from.color.a, to.color.a, t));
        }
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}
