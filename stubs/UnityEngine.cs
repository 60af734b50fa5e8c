// Stand-in for the Unity engine: objects, components, the frame loop, coroutines, scenes and
// resources, with only the members the scripts call. Rendering and physics are not rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;

    public static implicit operator bool(Object o) => o is not null;

    /// <summary>
    /// Unity copies the original with all its components. This stub makes an empty object named
    /// with "(Clone)" under parent, ignores worldPositionStays, and returns null for any T other
    /// than GameObject.
    /// </summary>
    public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
    {
        var clone = new GameObject(original.name + "(Clone)");
        clone.transform.parent = parent;
        return clone as T;
    }

    /// <summary>
    /// Unity accepts a GameObject or a component here. This stub casts to Component, so a
    /// GameObject throws InvalidCastException.
    /// </summary>
    public static void DontDestroyOnLoad(Object target) => ((Component)target).gameObject.kept = true;

    public static T[] FindObjectsOfType<T>() where T : Object =>
        GameObject.scene.Where(g => g.activeSelf).SelectMany(g => g.components.OfType<T>()).ToArray();
}

public class GameObject : Object
{
    internal static readonly List<GameObject> scene = new();
    internal readonly List<Component> components = new();
    internal bool kept;
    public string tag = "Untagged";
    public bool activeSelf { get; private set; } = true;
    public Transform transform { get; }

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        scene.Add(this);
    }

    /// <summary>
    /// Unity calls OnEnable or OnDisable on the object's behaviours. This stub only sets the flag.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;
    public bool CompareTag(string value) => tag == value;

    public T AddComponent<T>() where T : Component, new()
    {
        // Unity calls Awake and OnEnable as a behaviour is added to an active object. This stub
        // calls neither, and OnEnable waits for the next Time.Step.
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T GetComponentInParent<T>()
    {
        for (var t = transform; t != null; t = t.parent)
            if (t.GetComponent<T>() is T found) return found;
        return default;
    }

    public static GameObject[] FindGameObjectsWithTag(string tag) =>
        scene.Where(g => g.activeSelf && g.tag == tag).ToArray();

    public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

    // Calls the named method, private ones too, on each behaviour of this object.
    public void SendMessage(string methodName, object value)
    {
        foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            behaviour.Call(methodName, value);
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public bool CompareTag(string value) => gameObject.CompareTag(value);
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
}

public class Transform : Component
{
    public Vector3 position;
    public Quaternion rotation = new Quaternion(0, 0, 0, 1);
    public Transform parent;
    public Vector3 forward => rotation * new Vector3(0, 0, 1);
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool started;
    internal readonly List<IEnumerator> routines = new();
    private readonly List<IEnumerator> invokes = new();

    public static void print(object message) => Debug.Log(message);

    // Runs up to the first yield now; the frame loop resumes it.
    public void StartCoroutine(IEnumerator routine)
    {
        if (routine.MoveNext()) routines.Add(routine);
    }

    public void InvokeRepeating(string methodName, float time, float repeatRate)
    {
        var routine = Repeat(methodName, time, repeatRate);
        invokes.Add(routine);
        StartCoroutine(routine);
    }

    public void CancelInvoke()
    {
        routines.RemoveAll(invokes.Contains);
        invokes.Clear();
    }

    private IEnumerator Repeat(string methodName, float time, float repeatRate)
    {
        for (var wait = time; ; wait = repeatRate)
        {
            yield return new WaitForSeconds(wait);
            Call(methodName);
        }
    }

    internal object Call(string methodName, params object[] args)
    {
        var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        return method?.Invoke(this, method.GetParameters().Length == 0 ? null : args);
    }
}

public class ScriptableObject : Object { }
public class Texture2D : Object { }
public class Collider : Component { }
public class Collision { public Vector3 relativeVelocity; }

public class Rigidbody : Component
{
    public bool isKinematic;
    public Vector3 velocity;
    public void WakeUp() { }
}

public class Camera : Behaviour
{
    public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
}

public class AnimationClip : Object { public float length; }
public class RuntimeAnimatorController : Object { public AnimationClip[] animationClips; }

public class Animator : Behaviour
{
    private readonly HashSet<string> trueBools = new();
    public RuntimeAnimatorController runtimeAnimatorController;

    public void SetBool(string name, bool value) => _ = value ? trueBools.Add(name) : trueBools.Remove(name);
    public bool GetBool(string name) => trueBools.Contains(name);

    /// <summary>
    /// Only logs. Unlike Unity, the animator's state does not change.
    /// </summary>
    public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer, float fixedTimeOffset) =>
        Debug.Log($"{gameObject.name} cross-fades to {stateName} at {fixedTimeOffset:0.00}s");
}

public class SerializeField : Attribute { }
public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogError(object message) => Console.WriteLine("Error: " + message);
}

public static class Resources
{
    // A prefab is found by its file under the Resources folder shipped beside the build.
    public static T Load<T>(string path) where T : Object
    {
        // Unity returns the loaded asset. This stub returns an empty object named after the path,
        // kept out of the scene list, and null for any T other than GameObject.
        if (!File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".prefab"))) return null;
        var asset = new GameObject(path);
        GameObject.scene.Remove(asset);
        return asset as T;
    }
}

public static class Time
{
    internal static double clock;
    public static float time => (float)clock;
    public static float deltaTime { get; private set; }

    // The frame loop, called with the frame's seconds: OnEnable and Start on a behaviour's first
    // frame, Update on every frame, then its coroutines resume.
    public static void Step(float seconds)
    {
        deltaTime = seconds;
        clock += seconds;
        foreach (var go in GameObject.scene.ToList())
            foreach (var behaviour in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!GameObject.scene.Contains(go) || !go.activeSelf || !behaviour.enabled) continue;
                var routines = behaviour.routines.ToList();
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    behaviour.Call("OnEnable");
                    if (behaviour.Call("Start") is IEnumerator routine) behaviour.StartCoroutine(routine);
                }
                behaviour.Call("Update");
                foreach (var running in routines)
                    if (behaviour.routines.Contains(running) && !(running.Current is WaitUntil wait && wait.keepWaiting)
                        && !running.MoveNext())
                        behaviour.routines.Remove(running);
            }
    }
}

public class WaitUntil
{
    private readonly Func<bool> predicate;
    public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    internal bool keepWaiting => !predicate();
}

public class WaitForSeconds : WaitUntil
{
    public WaitForSeconds(float seconds) : this(Time.clock + seconds - 1e-6) { }
    private WaitForSeconds(double end) : base(() => Time.clock >= end) { }
}

public class WaitForSecondsRealtime : WaitForSeconds
{
    public WaitForSecondsRealtime(float seconds) : base(seconds) { }
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public float magnitude => (float)Math.Sqrt(Dot(this, this));
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
}

public struct Quaternion
{
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

    // Rotates a vector: v + 2w(q x v) + 2 q x (q x v), with q the vector part.
    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        float tx = 2 * (q.y * v.z - q.z * v.y), ty = 2 * (q.z * v.x - q.x * v.z), tz = 2 * (q.x * v.y - q.y * v.x);
        return new Vector3(v.x + q.w * tx + q.y * tz - q.z * ty,
                           v.y + q.w * ty + q.z * tx - q.x * tz,
                           v.z + q.w * tz + q.x * ty - q.y * tx);
    }
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1; }
}

public static class Mathf
{
    public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
    public static int FloorToInt(float value) => (int)Math.Floor(value);
}

public static class Random
{
    private static readonly System.Random random = new();
    public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
    public static float value => (float)random.NextDouble();
}
