// Stand-in for the Unity engine: only the members that src/, the example and the tests call.
// Engine.Step() plays one frame of the engine's loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private bool destroyed;
        public string name;

        public static void Destroy(Object obj, float t = 0f)
        {
            if (t > 0f)
            {
                Engine.due.Add((obj, Time.time + t));
            }
            else
            {
                // Without a delay the object is destroyed at once here, while Unity defers the
                // destruction until after the current Update loop.
                obj.OnDestroy();
            }
        }

        internal virtual void OnDestroy() { destroyed = true; }

        private static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || !Alive(a) && !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
    }

    public enum PrimitiveType
    {
        Sphere
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public Transform transform;
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            live.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public void SetActive(bool value) { activeSelf = value; }
        /// <summary>
        /// Inactive objects are found too, while Unity's Find returns only active ones.
        /// </summary>
        public static GameObject Find(string name) => live.Find(g => g.name == name);

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject primitive = new GameObject(type.ToString());
            primitive.AddComponent<SphereCollider>();
            primitive.AddComponent<Renderer>();
            return primitive;
        }

        internal override void OnDestroy()
        {
            base.OnDestroy();
            live.Remove(this);
            components.ToList().ForEach(c => c.OnDestroy());
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T component = t.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
            return default;
        }

        internal override void OnDestroy()
        {
            base.OnDestroy();
            gameObject.components.Remove(this);
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = Vector3.one;
        /// <summary>
        /// Here forward and up are independent fields, while Unity derives both from the rotation,
        /// so setting one changes the other.
        /// </summary>
        public Vector3 forward = new Vector3(0f, 0f, 1f);
        public Vector3 up = new Vector3(0f, 1f, 0f);
        public Transform parent;
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                Engine.coroutines.Add((this, routine));
            }
        }
    }

    // Not Unity's API: the example and the tests call Step to run one frame.
    public static class Engine
    {
        internal static readonly List<(Object obj, float time)> due = new List<(Object, float)>();
        internal static readonly List<(MonoBehaviour owner, IEnumerator routine)> coroutines = new List<(MonoBehaviour, IEnumerator)>();

        public static void Step()
        {
            Time.time += Time.deltaTime;
            // Only FixedUpdate runs, once a step, while Unity would also call Awake, Start and
            // Update.
            foreach (MonoBehaviour behaviour in GameObject.live.ToList().SelectMany(g => g.GetComponents<MonoBehaviour>()))
            {
                MethodInfo fixedUpdate = behaviour.GetType().GetMethod("FixedUpdate", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (behaviour && fixedUpdate != null)
                {
                    fixedUpdate.Invoke(behaviour, null);
                }
            }
            foreach (var c in coroutines.ToList())
            {
                bool waiting = c.routine.Current is WaitForSeconds w && Time.time < w.end || c.routine.Current is AsyncOperation a && !a.isDone;
                if (!c.owner || (!waiting && !c.routine.MoveNext()))
                {
                    coroutines.Remove(c);
                }
            }
            var dueNow = due.FindAll(d => d.time <= Time.time);
            due.RemoveAll(d => d.time <= Time.time);
            dueNow.ForEach(d => d.obj.OnDestroy());
        }
    }

    public static class Time
    {
        /// <summary>
        /// Here every frame lasts 1/90 s, while Unity's deltaTime varies from frame to frame.
        /// </summary>
        public static float deltaTime => 1f / 90f;
        public static float time { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float end;
        public WaitForSeconds(float seconds) { end = Time.time + seconds; }
    }

    public class AsyncOperation
    {
        internal System.Threading.Tasks.Task task;
        public bool isDone => task.IsCompleted;
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => this / magnitude;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Min(Math.Max(t, 0f), 1f);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Color
    {
        public float r, g, b;
        public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// A shader of any name is returned, while Unity's Find gives null when no shader has that
        /// name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Color color;
        public Material(Shader shader) { name = shader.name; }
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];
        public Color startColor, endColor;
        public float startWidth, endWidth;
        public int positionCount { get => positions.Length; set => Array.Resize(ref positions, value); }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class Collider : Component
    {
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Vector3 d = direction.normalized;
            float nearest = float.MaxValue;
            // Only sphere colliders are tested here, while Unity's Raycast tests every collider
            // type.
            foreach (GameObject g in GameObject.live.Where(g => g.activeSelf))
            {
                foreach (SphereCollider sphere in g.GetComponents<SphereCollider>())
                {
                    Vector3 s = g.transform.localScale;
                    float r = sphere.radius * Math.Max(s.x, Math.Max(s.y, s.z));
                    Vector3 o = origin - g.transform.position;
                    float b = o.x * d.x + o.y * d.y + o.z * d.z;
                    float disc = b * b - (o.x * o.x + o.y * o.y + o.z * o.z - r * r);
                    float t = -b - (float)Math.Sqrt(disc);
                    if (disc >= 0f && t >= 0f && t < nearest)
                    {
                        nearest = t;
                        hit.point = origin + d * t;
                        hit.collider = sphere;
                    }
                }
            }
            return hit.collider != null;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public enum AudioType
    {
        UNKNOWN,
        MPEG
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class AudioSource : Component
    {
        public float volume = 1f;
        public float spatialBlend;
        public float dopplerLevel = 1f;
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Play only sets isPlaying, which then stays true, while Unity clears it once the clip
        /// ends.
        /// </summary>
        public void Play() { isPlaying = true; }
    }
}
