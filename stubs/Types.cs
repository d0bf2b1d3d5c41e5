// Stand-in for the Unity engine's values, time, prefs, random, input, a plain 2D physics step and
// the application. The start sets the input and the scene sets the renderers' bounds; nothing is
// drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 zero => default;
    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
    public static float Distance(Vector2 a, Vector2 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));

    public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
    {
        float distance = Distance(current, target);
        return distance <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / distance);
    }

    public override string ToString() => $"({x:F2}, {y:F2})";
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z = 0f) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Quaternion
{
    public static Quaternion identity => default;
}

public struct Bounds
{
    public Vector3 center, size;
    public Vector3 min => center - size * 0.5f;
    public Vector3 max => center + size * 0.5f;
}

public struct LayerMask
{
    public int value;
    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new LayerMask { value = value };
}

public struct Color
{
    /// <summary>
    /// All four colors are the same default value, unlike Unity, where they differ.
    /// </summary>
    public static Color blue, white, red, grey;
}

public class RangeAttribute : Attribute
{
    public RangeAttribute(float min, float max) { }
}

public static class Gizmos
{
    public static Color color;
    public static void DrawCube(Vector3 center, Vector3 size) { }
    public static void DrawLine(Vector3 from, Vector3 to) { }
    public static void DrawWireSphere(Vector3 center, float radius) { }
}

public static class Mathf
{
    public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public static class Time
{
    public static float timeScale = 1f;
    public static float deltaTime, unscaledDeltaTime, time;

    internal static void Advance(float frame)
    {
        unscaledDeltaTime = frame;
        deltaTime = frame * timeScale;
        time += deltaTime;
    }
}

public static class PlayerPrefs
{
    /// <summary>
    /// Values live in memory for the run only and ints are kept as floats, unlike Unity, which
    /// saves prefs to disk with their types.
    /// </summary>
    static readonly Dictionary<string, float> values = new Dictionary<string, float>();
    public static bool HasKey(string key) => values.ContainsKey(key);
    public static int GetInt(string key) => (int)GetFloat(key);
    public static float GetFloat(string key) => values.GetValueOrDefault(key);
    public static void SetInt(string key, int value) => values[key] = value;
    public static void SetFloat(string key, float value) => values[key] = value;
    public static void DeleteAll() => values.Clear();
}

public static class Random
{
    /// <summary>
    /// Seeded with 0, so every run draws the same numbers, unlike Unity, which seeds at random.
    /// </summary>
    static System.Random generator = new System.Random(0);
    public static void InitState(int seed) => generator = new System.Random(seed);
    /// <summary>
    /// The maximum is never returned, since NextDouble stays below 1, unlike Unity, where float
    /// Range includes it.
    /// </summary>
    public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);
    public static int Range(int minInclusive, int maxExclusive) => generator.Next(minInclusive, maxExclusive);
}

public enum TouchPhase { Began }

public enum KeyCode { Space }

public struct Touch
{
    public int fingerId;
    public TouchPhase phase;
}

public static class Input
{
    public static readonly List<Touch> touches = new List<Touch>();
    public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
    public static bool mouseHeld;
    public static int touchCount => touches.Count;
    public static Touch GetTouch(int index) => touches[index];
    public static bool GetKey(KeyCode key) => keys.Contains(key);
    public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
}

public class Renderer : Component
{
    public Bounds bounds;
}

public class Camera : Behaviour
{
    public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c);
}

public class AudioSource : Behaviour
{
    public int plays;
    /// <summary>
    /// Only counts plays; no sound is made, unlike Unity.
    /// </summary>
    public void Play() => plays++;
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    public float gravityScale = 1f;
}

public class Collider2D : Behaviour
{
    public bool isTrigger;
    public Vector2 offset;
    internal virtual Vector2 extent => default;
    public Bounds bounds => new Bounds { center = transform.position + (Vector3)offset, size = extent };
}

public class BoxCollider2D : Collider2D
{
    public Vector2 size;
    internal override Vector2 extent => size;
}

/// <summary>
/// Each step moves bodies by their velocity under gravity, stops a falling body on top of a
/// solid collider, and sends OnTriggerEnter2D to both sides when a body starts to overlap a
/// trigger.
/// </summary>
public static class Physics2D
{
    internal static readonly Dictionary<Collider2D, HashSet<Collider2D>> touching = new Dictionary<Collider2D, HashSet<Collider2D>>();

    public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) => OverlapCircleAll(point, radius, layerMask).FirstOrDefault();

    public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) =>
        Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && Distance(c.bounds, point) <= radius).ToArray();

    static float Distance(Bounds b, Vector2 p)
    {
        float dx = MathF.Max(MathF.Abs(p.x - b.center.x) - b.size.x / 2, 0f);
        float dy = MathF.Max(MathF.Abs(p.y - b.center.y) - b.size.y / 2, 0f);
        return MathF.Sqrt(dx * dx + dy * dy);
    }

    static bool Overlap(Bounds a, Bounds b) =>
        MathF.Abs(a.center.x - b.center.x) < (a.size.x + b.size.x) / 2 && MathF.Abs(a.center.y - b.center.y) < (a.size.y + b.size.y) / 2;

    static List<Collider2D> Colliders() => Engine.Live().SelectMany(g => g.components).OfType<Collider2D>().Where(c => c.enabled).ToList();

    internal static void Simulate(float deltaTime)
    {
        // A body that was turned off has left its triggers.
        touching.Keys.Where(c => !c.gameObject.activeInHierarchy).ToList().ForEach(c => touching.Remove(c));
        foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
        {
            Collider2D own = body.GetComponent<Collider2D>();
            if (!body.gameObject.activeInHierarchy || own == null)
            {
                continue;
            }
            body.velocity.y -= 9.81f * body.gravityScale * deltaTime;
            float bottom = own.bounds.min.y;
            body.transform.position += (Vector3)(body.velocity * deltaTime);
            // Solid colliders only stop a body falling onto their top, so their sides and
            // undersides block nothing, unlike Unity's solver.
            foreach (Collider2D ground in Colliders().Where(c => !c.isTrigger && c != own))
            {
                Bounds under = ground.bounds, mine = own.bounds;
                if (body.velocity.y <= 0f && bottom >= under.max.y - 0.01f && mine.min.y < under.max.y
                    && MathF.Abs(mine.center.x - under.center.x) < (mine.size.x + under.size.x) / 2)
                {
                    body.transform.position += new Vector3(0f, under.max.y - mine.min.y);
                    body.velocity.y = 0f;
                }
            }
            List<Collider2D> now = Colliders().Where(c => c.isTrigger && c != own && Overlap(own.bounds, c.bounds)).ToList();
            HashSet<Collider2D> before = touching.GetValueOrDefault(own) ?? new HashSet<Collider2D>();
            touching[own] = now.ToHashSet();
            // Only entries are sent; leaving a trigger sends no OnTriggerExit2D, unlike Unity.
            foreach (Collider2D trigger in now.Where(c => !before.Contains(c)))
            {
                if (own.gameObject.activeInHierarchy && trigger.gameObject.activeInHierarchy)
                {
                    Engine.Message(own.gameObject, "OnTriggerEnter2D", trigger);
                    Engine.Message(trigger.gameObject, "OnTriggerEnter2D", own);
                }
            }
        }
    }
}

public static class Application
{
    public static int targetFrameRate;

    // No store is here, so the address is printed.
    public static void OpenURL(string url) => Console.WriteLine("Opening " + url);

    public static void LoadLevel(string name) => Engine.Request(name);
}

public static class Social
{
    public static ISocialPlatform Active;
    public static ILocalUser localUser => Active.localUser;
}
