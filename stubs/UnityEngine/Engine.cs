// Stand-in for the Unity engine: the members the game's scripts call, plus Engine.Frame, Input.Press,
// GameObject.AddComponent and SceneManager.buildSettings for the host that plays the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;

    /// <summary>
    /// Here only null converts to false; in Unity a destroyed object does too.
    /// </summary>
    public static implicit operator bool(Object obj) => !(obj is null);

    public static T Instantiate<T>(T original) where T : Object
    {
        var component = original as Component;
        var source = component ? component.gameObject : original as GameObject;
        var copy = Copy(source, null);
        // The copy is always made active here. Unity's Instantiate keeps the original's active
        // state, so there an inactive template gives an inactive clone.
        copy.active = true;
        return (T)(component ? copy.components[source.components.IndexOf(component)] : (Object)copy);
    }

    static GameObject Copy(GameObject source, Transform parent)
    {
        var copy = new GameObject(source.name) { tag = source.tag, active = source.active };
        copy.components.Clear();
        foreach (var component in source.components)
        {
            var clone = (Component)component.MemberwiseClone();
            clone.gameObject = copy;
            if (clone is MonoBehaviour behaviour) behaviour.started = false;
            copy.components.Add(clone);
        }
        copy.transform = (Transform)copy.components[0];
        copy.transform.children = new();
        copy.transform.SetParent(parent);
        foreach (var child in source.transform.children) Copy(child.gameObject, copy.transform);
        return copy;
    }

    /// <summary>
    /// Only GameObjects are accepted here, and a component passed in throws on the cast. Unity can
    /// also destroy a single component.
    /// </summary>
    public static void Destroy(Object obj, float t = 0)
    {
        var gameObject = (GameObject)obj;
        if (!Engine.dying.TryGetValue(gameObject, out var at) || Time.time + t < at) Engine.dying[gameObject] = Time.time + t;
    }

    public static T[] FindObjectsOfType<T>() where T : Object => Engine.Active().SelectMany(o => o.components).OfType<T>().ToArray();
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public Transform transform;
    internal bool active = true;
    internal readonly List<Component> components = new();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    public void SetActive(bool value) => active = value;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public static GameObject Find(string name) => Engine.Active().FirstOrDefault(o => o.name == name);
    public static GameObject FindWithTag(string tag) => Engine.Active().FirstOrDefault(o => o.tag == tag);
    public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component
{
    internal bool started;
    public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
}

public class Transform : Component
{
    public Vector3 position;
    public Quaternion rotation;
    public Transform parent { get; private set; }
    internal List<Transform> children = new();

    public Vector3 up => new Vector3(-MathF.Sin(rotation.eulerAngles.z * MathF.PI / 180), MathF.Cos(rotation.eulerAngles.z * MathF.PI / 180));

    public void Translate(float x, float y, float z) => position = new Vector3(position.x + x, position.y + y, position.z + z);
    public void Rotate(float x, float y, float z) => rotation.eulerAngles = new Vector3(rotation.eulerAngles.x + x, rotation.eulerAngles.y + y, rotation.eulerAngles.z + z);
    public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);

    public void SetParent(Transform p)
    {
        parent?.children.Remove(this);
        parent = p;
        p?.children.Add(this);
    }
}

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
}

public struct Quaternion { public Vector3 eulerAngles; }

public enum RigidbodyType2D { Dynamic, Kinematic, Static }

public class Rigidbody2D : Component
{
    public RigidbodyType2D bodyType;
    public Vector2 velocity;
    internal Vector2 force;
    public void AddForce(Vector2 f) => force = new Vector2(force.x + f.x, force.y + f.y);
}

public class Collider2D : Component { public Vector2 size, offset; }

public class AudioClip : Object { public float length; }

public class AudioSource : Component
{
    public AudioClip clip;
    public bool loop;
    bool played;
    float until;
    public bool isPlaying => played && (loop || Time.time < until);

    public void Play()
    {
        played = true;
        until = Time.time + clip.length;
    }
}

public class Animator : Component
{
    readonly Dictionary<string, bool> flags = new();
    public void SetBool(string name, bool value) => flags[name] = value;
    public bool GetBool(string name) => flags.TryGetValue(name, out var value) && value;
}

public class SpriteRenderer : Component { public Sprite sprite; }

public class Sprite : Object { }

public static class PlayerPrefs
{
    /// <summary>
    /// Kept in memory only and lost when the process ends, unlike Unity, which saves PlayerPrefs to
    /// disk.
    /// </summary>
    static readonly Dictionary<string, object> prefs = new();
    public static string GetString(string key) => prefs.TryGetValue(key, out var v) && v is string s ? s : "";
    public static void SetString(string key, string value) => prefs[key] = value;
    public static int GetInt(string key) => prefs.TryGetValue(key, out var v) && v is int i ? i : 0;
    public static void SetInt(string key, int value) => prefs[key] = value;
    public static void DeleteAll() => prefs.Clear();
}

public enum KeyCode { Mouse0 }

public static class Input
{
    internal static readonly HashSet<KeyCode> pressed = new();
    public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
    public static void Press(KeyCode key) => pressed.Add(key);
}

public static class Time
{
    public static float deltaTime { get; internal set; }
    public static float time { get; internal set; }
}

public static class Random
{
    static readonly System.Random random = new();
    /// <summary>
    /// The maximum is never returned here, whereas Unity's float Range can return it.
    /// </summary>
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public class WaitForSeconds
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public class SerializeField : Attribute { }

public static class Engine
{
    internal static readonly List<GameObject> objects = new();
    internal static readonly Dictionary<GameObject, float> dying = new();
    static readonly List<(MonoBehaviour owner, IEnumerator routine, float at)> routines = new();
    static HashSet<(Collider2D, Collider2D)> touching = new();
    internal static int load = -1;

    internal static IEnumerable<GameObject> Active() => objects.Where(o => o.activeInHierarchy);

    // One frame: time, physics, triggers, Start and Update, coroutines, destroys, scene load, input.
    public static void Frame(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        Time.time += deltaTime;
        foreach (var body in Object.FindObjectsOfType<Rigidbody2D>())
        {
            if (body.bodyType == RigidbodyType2D.Static) body.velocity = default;
            else if (body.bodyType == RigidbodyType2D.Dynamic)
                body.velocity = new Vector2(body.velocity.x + body.force.x * deltaTime, body.velocity.y + (body.force.y - 9.81f) * deltaTime);
            body.force = default;
            body.transform.Translate(body.velocity.x * deltaTime, body.velocity.y * deltaTime, 0);
        }

        var colliders = Object.FindObjectsOfType<Collider2D>();
        var now = new HashSet<(Collider2D, Collider2D)>();
        for (int i = 0; i < colliders.Length; i++)
            for (int j = i + 1; j < colliders.Length; j++)
            {
                Collider2D a = colliders[i], b = colliders[j];
                // Here every overlap involving a body counts as a trigger, with no isTrigger check
                // and no exit call. In Unity, OnTriggerEnter2D needs a trigger collider; without
                // one the overlap is resolved as a collision.
                if ((a.GetComponent<Rigidbody2D>() || b.GetComponent<Rigidbody2D>()) && Overlap(a, b) && now.Add((a, b)) && !touching.Contains((a, b)))
                    foreach (var (self, other) in new[] { (a, b), (b, a) })
                        foreach (var script in self.gameObject.components.OfType<MonoBehaviour>()) Call(script, "OnTriggerEnter2D", other);
            }
        touching = now;

        var behaviours = Object.FindObjectsOfType<MonoBehaviour>();
        foreach (var behaviour in behaviours.Where(b => !b.started && b.gameObject.activeInHierarchy))
        {
            behaviour.started = true;
            Call(behaviour, "Start");
        }
        foreach (var behaviour in behaviours.Where(b => b.started && b.gameObject.activeInHierarchy)) Call(behaviour, "Update");

        foreach (var r in routines.ToList())
            if (!objects.Contains(r.owner.gameObject)) routines.Remove(r);
            else if (Time.time > r.at)
            {
                routines.Remove(r);
                Run(() => Resume(r.owner, r.routine));
            }

        foreach (var d in dying.Where(d => d.Value <= Time.time).ToList())
        {
            dying.Remove(d.Key);
            d.Key.transform.SetParent(null);
            Remove(d.Key);
        }

        if (load >= 0)
        {
            var build = SceneManagement.SceneManager.buildSettings[load].build;
            load = -1;
            objects.Clear();
            dying.Clear();
            build();
        }
        Input.pressed.Clear();
    }

    internal static void Resume(MonoBehaviour owner, IEnumerator routine)
    {
        if (routine.MoveNext()) routines.Add((owner, routine, Time.time + (routine.Current is WaitForSeconds wait ? wait.seconds : 0)));
    }

    static void Call(MonoBehaviour target, string method, params object[] args)
    {
        var m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (m != null) Run(() => m.Invoke(target, args));
    }

    static void Run(Action action)
    {
        try { action(); }
        catch (Exception e) { Console.WriteLine(e.InnerException ?? e); }
    }

    static bool Overlap(Collider2D a, Collider2D b)
    {
        Vector3 p = a.transform.position, q = b.transform.position;
        return Math.Abs(p.x + a.offset.x - q.x - b.offset.x) * 2 < a.size.x + b.size.x
            && Math.Abs(p.y + a.offset.y - q.y - b.offset.y) * 2 < a.size.y + b.size.y;
    }

    static void Remove(GameObject gameObject)
    {
        objects.Remove(gameObject);
        foreach (var child in gameObject.transform.children) Remove(child.gameObject);
    }
}
