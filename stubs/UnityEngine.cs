// Stand-in for Unity's engine and UI (UnityEngine, UnityEngine.UI): no renderer; every collider is a sphere of `radius`.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class HideInInspectorAttribute : Attribute { }
    public class SerializeField : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : default;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float k) => new Vector3(a.x * k, a.y * k, a.z * k);
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    // A rotation kept as the forward and up directions it gives.
    public struct Quaternion
    {
        private Vector3 f, u;
        public static Quaternion identity => new Quaternion { f = Vector3.forward, u = Vector3.up };
        public static Quaternion LookRotation(Vector3 forward, Vector3 up)
        {
            var f = forward.normalized;
            return new Quaternion { f = f, u = Vector3.Cross(f, Vector3.Cross(up, f)).normalized };
        }
        /// <summary>
        /// Blends the forward and up directions and renormalizes, unlike Unity's component-wise
        /// quaternion lerp, so the in-between angles differ.
        /// </summary>
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => LookRotation(Vector3.Lerp(a.f, b.f, t), Vector3.Lerp(a.u, b.u, t));
        public static Vector3 operator *(Quaternion q, Vector3 v) => Vector3.Cross(q.u, q.f) * v.x + q.u * v.y + q.f * v.z;
    }

    public struct Color
    {
        public float r, g, b;
        public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; }
        public static Color Lerp(Color c, Color d, float t) => new Color(c.r + (d.r - c.r) * t, c.g + (d.g - c.g) * t, c.b + (d.b - c.b) * t);
        public override string ToString() => $"({r:0.00}, {g:0.00}, {b:0.00})";
    }

    /// <summary>
    /// Blends just two colours, whereas Unity's Gradient uses colour and alpha keys.
    /// </summary>
    public class Gradient { public Color from, to; public Color Evaluate(float time) => Color.Lerp(from, to, Mathf.Clamp01(time)); }

    public struct LayerMask { public int value; }
    public static class Mathf { public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f); }
    public static class Time { public static float deltaTime; public static int frameCount; }
    public enum CursorLockMode { None, Locked }
    public static class Cursor { public static CursorLockMode lockState; public static bool visible = true; }
    /// <summary>
    /// Only raises quitting and leaves the process running; a Unity player exits after the event.
    /// </summary>
    public static class Application { public static event Action quitting; public static void Quit() => quitting?.Invoke(); }
    public static class Debug { public static void DrawRay(Vector3 start, Vector3 dir) { } }
    public class WaitForSeconds { public WaitForSeconds(float seconds) { } }
    public struct Ray { public Vector3 origin, direction; public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; } }
    public struct RaycastHit { public Vector3 point, normal; public Transform transform; }

    public class Object
    {
        public string name;
        /// <summary>
        /// Only a null reference is false here; in Unity, a destroyed object is false too.
        /// </summary>
        public static implicit operator bool(Object o) => !(o is null);
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>()).ToArray();
    }

    public class ScriptableObject : Object { }
    public class Texture : Object { }

    public class Material : Object
    {
        private readonly Dictionary<string, object> properties = new();
        public void SetFloat(string name, float value) => properties[name] = value;
        public float GetFloat(string name) => properties.TryGetValue(name, out var v) ? (float)v : 0;
        public void SetTexture(string name, Texture value) => properties[name] = value;
        public Texture GetTexture(string name) => properties.GetValueOrDefault(name) as Texture;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        internal readonly List<Component> components = new();
        public GameObject(string name) { this.name = name; AddComponent<Transform>(); Engine.objects.Add(this); }
        public Transform transform => (Transform)components[0];
        public T AddComponent<T>() where T : Component, new() { var c = new T { gameObject = this, name = name }; components.Add(c); return c; }
        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
        public bool TryGetComponent<T>(out T component) where T : Component => (component = GetComponent<T>()) != null;
        /// <summary>
        /// Only the flag changes; Unity's SetActive also sends OnEnable or OnDisable to the
        /// object's behaviours.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.tag == tag;
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
    }

    /// <summary>
    /// A plain field, so setting it sends no OnEnable or OnDisable, unlike Unity's enabled
    /// property.
    /// </summary>
    public class Behaviour : Component { public bool enabled = true; }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal void Send(string message, params object[] args) => GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, float> parameters = new();
        /// <summary>
        /// Any name is accepted and an unset one reads 0; Unity warns when a parameter does not
        /// exist.
        /// </summary>
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.GetValueOrDefault(name);
        public void SetBool(string name, bool value) => parameters[name] = value ? 1 : 0;
        public bool GetBool(string name) => GetFloat(name) != 0;
    }

    /// <summary>
    /// A disabled camera tagged MainCamera also counts here; Unity's Camera.main returns only an
    /// enabled one.
    /// </summary>
    public class Camera : Behaviour { public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); }

    public class Collider : Component
    {
        public float radius = 0.5f;
        public bool isTrigger;
        public Vector3 ClosestPoint(Vector3 position)
        {
            var offset = position - transform.position;
            return offset.magnitude <= radius ? position : transform.position + offset.normalized * radius;
        }
        public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            var toCentre = transform.position - ray.origin;
            var along = Vector3.Dot(toCentre, ray.direction);
            var distance = along - MathF.Sqrt(radius * radius - Vector3.Dot(toCentre, toCentre) + along * along);
            var point = ray.origin + ray.direction * distance;
            hit = new RaycastHit { point = point, normal = (point - transform.position).normalized, transform = transform };
            return distance >= 0 && distance <= maxDistance;
        }
    }

    public class CapsuleCollider : Collider { }
    public class SphereCollider : Collider { }

    public static class Physics
    {
        public static Collider[] OverlapSphere(Vector3 position, float radius, LayerMask layerMask) =>
            Object.FindObjectsOfType<Collider>().Where(c => (layerMask.value & 1 << c.gameObject.layer) != 0 && Vector3.Distance(c.ClosestPoint(position), position) <= radius).ToArray();
    }

    // Unity's part: runs the scene's frames and ends it.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new();
        private static readonly HashSet<(Collider, Collider)> touching = new();

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.frameCount++;
            var live = Object.FindObjectsOfType<MonoBehaviour>();
            // Awake and OnEnable wait for the next Frame after a behaviour is added, whereas Unity
            // calls them inside AddComponent on an active object.
            foreach (var b in live.Where(b => !b.awoken))
            {
                b.awoken = true;
                b.Send("Awake");
                if (b.enabled) b.Send("OnEnable");
            }
            foreach (var b in live.Where(b => b.enabled && !b.started)) { b.started = true; b.Send("Start"); }
            foreach (var b in live.Where(b => b.enabled)) b.Send("Update");
            // Triggers are checked after Update and need no Rigidbody; Unity sends OnTriggerEnter
            // from its physics step before Update and needs a Rigidbody.
            var colliders = Object.FindObjectsOfType<Collider>();
            foreach (var a in colliders)
                foreach (var b in colliders.Where(b => b != a && (a.isTrigger || b.isTrigger)))
                {
                    if (Vector3.Distance(a.transform.position, b.transform.position) > a.radius + b.radius) touching.Remove((a, b));
                    else if (touching.Add((a, b))) foreach (var m in a.gameObject.components.OfType<MonoBehaviour>().Where(m => m.enabled)) m.Send("OnTriggerEnter", b);
                }
        }

        public static void Unload()
        {
            // Only OnDisable is sent, while Unity also sends OnDestroy on unload.
            foreach (var b in Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.awoken && b.enabled)) b.Send("OnDisable");
            objects.Clear();
            touching.Clear();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour { public Color color; public float fillAmount = 1; }
    public class RawImage : MonoBehaviour { public Texture texture; }
}
