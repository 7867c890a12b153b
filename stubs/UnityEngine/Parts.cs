// Stand-in for Unity's engine: physics, input, camera, sound, renderers, UI and scenes, as plain state
// and plain rules, only the members that src/ calls. Nothing is drawn or heard.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force }

    public enum KeyCode { Escape, W, A, S, D, Q, E }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1f;
        internal Vector2 force;
        internal float torque;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) => this.force += force;
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force) => this.torque += torque;
    }

    public abstract class Collider2D : Component
    {
        public bool isTrigger;
        internal Rigidbody2D body => GetComponentInParent<Rigidbody2D>();
        internal Vector2 centre => transform.position;
        /// <summary>Distance from the point to the shape's edge, 0 or less inside.</summary>
        internal abstract float Gap(Vector2 point);
        internal abstract float reach { get; }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float Gap(Vector2 point) => (point - centre).magnitude - radius;
        internal override float reach => radius;
    }

    /// <summary>An axis-aligned box; the blocks are squares turned by quarters.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override float Gap(Vector2 point)
        {
            float dx = Math.Abs(point.x - centre.x) - size.x / 2, dy = Math.Abs(point.y - centre.y) - size.y / 2;
            return dx <= 0 && dy <= 0 ? Math.Max(dx, dy) : new Vector2(Math.Max(dx, 0), Math.Max(dy, 0)).magnitude;
        }
        internal override float reach => size.x / 2;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Transform transform => collider?.transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public struct ContactPoint2D
    {
        public Vector2 normal;
    }

    public class Collision2D
    {
        public ContactPoint2D[] contacts;
        public Vector2 relativeVelocity;
    }

    public static class Physics2D
    {
        /// <summary>Every caller passes a zero direction: the collider under the point.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => new RaycastHit2D { collider = OverlapCircleAll(origin, 0f).FirstOrDefault() };

        /// <summary>The colliders touching the circle, nearest first.</summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1) =>
            Player.Live<Collider2D>().Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && c.Gap(point) <= radius)
                .OrderBy(c => (c.centre - point).magnitude).ToArray();

        internal static bool Touch(Collider2D a, Collider2D b) => b is CircleCollider2D ? a.Gap(b.centre) < b.reach : b.Gap(a.centre) < a.reach;
    }

    public static class Input
    {
        public static Vector3 mousePosition => Player.mouse;
        public static bool GetButton(string buttonName) => Player.held.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => Player.pressed.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => Player.released.Contains(buttonName);
        public static bool GetKey(KeyCode key) => GetButton(key.ToString());
        public static bool GetKeyDown(KeyCode key) => GetButtonDown(key.ToString());
        public static bool GetKeyUp(KeyCode key) => GetButtonUp(key.ToString());
    }

    /// <summary>One screen unit is one world unit; screen (0, 0) is at the camera's x, y.</summary>
    public class Camera : Component
    {
        /// <summary>
        /// Takes the first camera found, with no tag check. Unity's Camera.main returns the first
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();
        public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3(p.x + transform.position.x, p.y + transform.position.y, p.z);
        public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3(p.x - transform.position.x, p.y - transform.position.y, p.z);
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool ignoreListenerVolume, ignoreListenerPause;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    /// <summary>Plays from the start, as Unity's play-on-awake default.</summary>
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; } = true;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class LineRenderer : Component
    {
        internal Vector3[] points = new Vector3[0];
        public void SetVertexCount(int count) => points = new Vector3[count];
        public void SetPosition(int index, Vector3 position) => points[index] = position;
    }

    public class SpriteRenderer : Component
    {
        public bool enabled = true;
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
    }

    public class MeshRenderer : Component
    {
        public Material material = new Material();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static void LoadLevel(int index) => Player.request = index;
        public static void Quit() => Player.quit = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Player.request = sceneName;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class InputField : Component
    {
        public string text = "";
    }

    public class Slider : Component
    {
        float current;
        public float minValue = 0f, maxValue = 1f;
        /// <summary>
        /// Clamped as in Unity, but setting the value raises no change event, whereas Unity's
        /// slider invokes onValueChanged.
        /// </summary>
        public float value { get => current; set => current = Mathf.Clamp(value, minValue, maxValue); }
        public float normalizedValue => maxValue == minValue ? 0 : (value - minValue) / (maxValue - minValue);
    }
}
