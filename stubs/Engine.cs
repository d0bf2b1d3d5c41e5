// Stand-in for the Unity engine's objects and player loop: it keeps the scene's objects, sends the
// scripts their messages and plays frames of a fixed step. It draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GooglePlayGames;
using UnityEngine.EventSystems;

namespace UnityEngine;

public class Object
{
    internal bool destroyed;
    public string name { get; set; }

    public static implicit operator bool(Object o) => o is not null && !o.destroyed;

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
    {
        // The rotation argument is ignored: the copy keeps the original's rotation, unlike Unity,
        // which gives it the rotation passed in.
        T copy = Instantiate(original, (Transform)null);
        (copy as Component)?.transform.position = position;
        return copy;
    }

    /// <summary>
    /// Copies the object with its children and components. References that point into the
    /// copied hierarchy point at the copy.
    /// </summary>
    public static T Instantiate<T>(T original, Transform parent) where T : Object
    {
        var map = new Dictionary<Object, Object>();
        GameObject copy = Copy(original as GameObject ?? ((Component)(Object)original).gameObject, map);
        copy.name += "(Clone)";
        copy.transform.SetParent(parent);
        foreach (Component c in map.Values.OfType<Component>())
        {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object mapped))
                {
                    f.SetValue(c, mapped);
                }
            }
        }
        copy.Tree().ToList().ForEach(g => Engine.Changed(g));
        return (T)map[original];
    }

    static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
    {
        var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = false };
        map[source] = copy;
        map[source.transform] = copy.transform;
        copy.transform.local = source.transform.local;
        copy.transform.rotation = source.transform.rotation;
        foreach (Component c in source.components)
        {
            // This is a shallow copy, so list and array fields stay shared with the original,
            // whereas Unity's Instantiate gives the clone its own copies of serialized fields.
            var clone = (Component)c.MemberwiseClone();
            clone.go = copy;
            copy.components.Add(clone);
            map[c] = clone;
        }
        foreach (Transform child in source.transform.children)
        {
            Copy(child.gameObject, map).transform.SetParent(copy.transform);
        }
        copy.active = source.active;
        return copy;
    }

    /// <summary>
    /// Destroys a GameObject at once, sending no OnDisable or OnDestroy, and the cast throws for a
    /// component. Unity instead defers destruction to the end of the frame, sends those messages
    /// and can remove a single component.
    /// </summary>
    public static void Destroy(Object obj)
    {
        foreach (GameObject g in ((GameObject)obj).Tree())
        {
            g.destroyed = true;
            Engine.objects.Remove(g);
        }
    }

    public static void DontDestroyOnLoad(Object target) => ((GameObject)target).persistent = true;

    public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();

    public static T[] FindObjectsOfType<T>() => Engine.Live().SelectMany(g => g.components).OfType<T>().ToArray();
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public int layer;
    internal bool active = true;
    internal bool persistent;
    internal readonly List<Component> components = new List<Component>();

    public GameObject(string name = "GameObject")
    {
        this.name = name;
        // The Transform is kept out of components, so GetComponent<Transform>() gives null in this
        // stub, unlike Unity.
        transform = new Transform { go = this };
        Engine.objects.Add(this);
    }

    public Transform transform { get; }
    public GameObject gameObject => this;
    public bool activeSelf => active;
    public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public T AddComponent<T>() where T : Component, new()
    {
        // No Awake or OnEnable is sent here even on an active object, unlike Unity, which sends
        // them during AddComponent; only a scene load's wake or a later activation sends them.
        var component = new T { go = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T GetComponentInChildren<T>() => Tree().SelectMany(g => g.components).OfType<T>().FirstOrDefault();

    /// <summary>
    /// Sends OnEnable or OnDisable to each object below whose active state in the hierarchy
    /// changes, and Awake to those that are active for the first time.
    /// </summary>
    public void SetActive(bool value)
    {
        if (active == value)
        {
            return;
        }
        List<GameObject> tree = Tree().ToList();
        List<bool> was = tree.Select(g => g.activeInHierarchy).ToList();
        active = value;
        for (int i = 0; i < tree.Count; i++)
        {
            if (was[i] != tree[i].activeInHierarchy)
            {
                Engine.Changed(tree[i]);
            }
        }
    }

    internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));

    public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name);

    public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live().Where(g => g.tag == tag).ToArray();
}

public class Component : Object
{
    internal GameObject go;
    public GameObject gameObject => go;
    public Transform transform => go.transform;
    public T GetComponent<T>() => go.GetComponent<T>();
}

public class Transform : Component
{
    internal Vector3 local;
    internal Transform parentTransform;
    internal readonly List<Transform> children = new List<Transform>();
    public Quaternion rotation;

    public Vector3 position
    {
        // World position is the parents' positions plus local, and a parent's rotation has no
        // effect, unlike Unity.
        get => parentTransform == null ? local : parentTransform.position + local;
        set => local = parentTransform == null ? value : value - parentTransform.position;
    }

    public Transform parent
    {
        get => parentTransform;
        set
        {
            Vector3 keep = position;
            SetParent(value);
            position = keep;
        }
    }

    internal void SetParent(Transform value)
    {
        parentTransform?.children.Remove(this);
        parentTransform = value;
        value?.children.Add(this);
    }
}

public class Behaviour : Component
{
    bool on = true;

    public bool enabled
    {
        get => on;
        set
        {
            if (on != value && gameObject.activeInHierarchy && Engine.awoken.Contains(this))
            {
                on = value;
                Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
            on = value;
        }
    }
}

public class MonoBehaviour : Behaviour
{
    public void InvokeRepeating(string methodName, float time, float repeatRate) =>
        Engine.timers.Add(new Coroutine { owner = this, method = methodName, due = Time.time + time, repeat = repeatRate });

    public void CancelInvoke(string methodName) => Engine.timers.RemoveAll(t => t.owner == this && t.method == methodName);

    public Coroutine StartCoroutine(IEnumerator routine)
    {
        var coroutine = new Coroutine { owner = this, routine = routine };
        Engine.Resume(coroutine);
        return coroutine;
    }

    public void StopCoroutine(Coroutine routine) => Engine.timers.Remove(routine);
}

/// <summary>
/// A waiting coroutine, or a repeating invoke when it has a method name.
/// </summary>
public class Coroutine
{
    internal MonoBehaviour owner;
    internal float due;
    internal float repeat;
    internal string method;
    internal IEnumerator routine;
}

public class WaitForSeconds
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

/// <summary>
/// Unity's part, driven by the start: scenes by build index and name, and frames of a fixed
/// step.
/// </summary>
public static class Engine
{
    public const float FrameTime = 1f / 60f;
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly HashSet<Behaviour> awoken = new HashSet<Behaviour>();
    internal static readonly List<Coroutine> timers = new List<Coroutine>();
    static readonly HashSet<Behaviour> started = new HashSet<Behaviour>();
    static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
    static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
    static bool loading;
    static int? pending;

    public static void Register(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);

    /// <summary>
    /// Puts every stand-in back as it is when the program starts.
    /// </summary>
    public static void Reset()
    {
        objects.Clear();
        awoken.Clear();
        started.Clear();
        timers.Clear();
        scenes.Clear();
        pending = null;
        Time.timeScale = 1f;
        Time.time = 0f;
        PlayerPrefs.DeleteAll();
        Random.InitState(0);
        Input.touches.Clear();
        Input.keys.Clear();
        Input.mouseHeld = false;
        EventSystem.current.pointerOverUI = false;
        Physics2D.touching.Clear();
        Social.Active = null;
        PlayGamesPlatform.accountOnDevice = false;
        PlayGamesPlatform.Instance = null;
    }

    /// <summary>
    /// Replaces the scene's objects with the builder's, keeping those marked DontDestroyOnLoad,
    /// then wakes the new ones.
    /// </summary>
    public static void Load(int buildIndex)
    {
        objects.Where(g => !g.persistent).ToList().ForEach(Object.Destroy);
        timers.RemoveAll(t => t.owner.gameObject.destroyed);
        int first = objects.Count;
        loading = true;
        scenes[buildIndex].build();
        loading = false;
        objects.Skip(first).ToList().ForEach(g => Changed(g, true));
    }

    internal static void Request(int buildIndex) => pending = buildIndex;

    internal static void Request(string name) => pending = scenes.First(s => s.Value.name == name).Key;

    public static void Step()
    {
        if (pending is int index)
        {
            pending = null;
            Load(index);
        }
        Time.Advance(FrameTime);
        List<Behaviour> starting;
        while ((starting = Running().Where(b => !started.Contains(b)).ToList()).Count > 0)
        {
            foreach (Behaviour b in starting.Where(b => b.enabled && b.gameObject.activeInHierarchy && started.Add(b)))
            {
                Send(b, "Start");
            }
        }
        if (Time.timeScale > 0f)
        {
            // Runs exactly one FixedUpdate and one physics step per frame, unlike Unity, which
            // runs as many fixed steps of Time.fixedDeltaTime as the frame's time needs, possibly
            // none.
            Each("FixedUpdate");
            Physics2D.Simulate(Time.deltaTime);
        }
        Each("Update");
        foreach (Coroutine t in timers.Where(t => t.due <= Time.time).ToList())
        {
            if (t.routine != null)
            {
                Resume(t);
            }
            else if (timers.Contains(t))
            {
                t.due += t.repeat;
                Send(t.owner, t.method);
            }
        }
        Each("LateUpdate");
    }

    /// <summary>
    /// Sends a message, such as OnApplicationPause, to every active object.
    /// </summary>
    public static void Broadcast(string message, params object[] args) => Live().ForEach(g => Message(g, message, args));

    internal static List<GameObject> Live() => objects.Where(g => g.activeInHierarchy).ToList();

    static List<Behaviour> Running() => Live().SelectMany(g => g.components).OfType<Behaviour>().Where(b => b.enabled).ToList();

    static void Each(string message)
    {
        foreach (Behaviour b in Running())
        {
            if (started.Contains(b) && b.enabled && b.gameObject.activeInHierarchy)
            {
                Send(b, message);
            }
        }
    }

    internal static void Changed(GameObject g, bool wakeOnly = false)
    {
        if (loading)
        {
            return;
        }
        foreach (Behaviour b in g.components.OfType<Behaviour>().ToList())
        {
            if (!g.activeInHierarchy)
            {
                if (b.enabled && awoken.Contains(b))
                {
                    Send(b, "OnDisable");
                }
                continue;
            }
            bool fresh = awoken.Add(b);
            if (fresh)
            {
                Send(b, "Awake");
            }
            if ((fresh || !wakeOnly) && b.enabled && g.activeInHierarchy)
            {
                Send(b, "OnEnable");
            }
        }
        if (!g.activeInHierarchy)
        {
            timers.RemoveAll(t => t.routine != null && t.owner.gameObject == g);
        }
    }

    internal static void Resume(Coroutine c)
    {
        timers.Remove(c);
        if (c.routine.MoveNext())
        {
            // Only WaitForSeconds waits; any other yielded value, including a nested Coroutine,
            // resumes on the next frame, unlike Unity, which waits for a nested coroutine to
            // finish.
            c.due = Time.time + ((c.routine.Current as WaitForSeconds)?.seconds ?? 0f);
            timers.Add(c);
        }
    }

    internal static void Message(GameObject g, string message, params object[] args)
    {
        foreach (Behaviour b in g.components.OfType<Behaviour>().ToList())
        {
            Send(b, message, args);
        }
    }

    internal static void Send(Behaviour b, string message, params object[] args)
    {
        if (!methods.TryGetValue((b.GetType(), message), out MethodInfo m))
        {
            methods[(b.GetType(), message)] = m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }
        if (m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator routine)
        {
            ((MonoBehaviour)b).StartCoroutine(routine);
        }
    }
}
