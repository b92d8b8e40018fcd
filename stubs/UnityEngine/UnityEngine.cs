// Stand-in for the Unity engine, which is not to be had here. It is a plain scene of game objects
// and components with the members that the plug-ins, the game's stand-in and the example use:
// nothing is drawn, played or simulated, and no frame runs by itself.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>As in Unity, a destroyed object counts as false, like null.</summary>
        public static implicit operator bool(Object obj) => obj is not null && !obj.destroyed;

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.scene.SelectMany(gameObject => gameObject.components).OfType<T>().ToArray();

        /// <summary>Destroys at once (Unity waits for the end of the frame): a game object leaves
        /// the scene with its children and components.</summary>
        public static void Destroy(Object obj)
        {
            obj.destroyed = true;
            if (obj is Component component)
                component.gameObject.components.Remove(component);
            if (obj is not GameObject gameObject)
                return;
            GameObject.scene.Remove(gameObject);
            foreach (Component each in gameObject.components)
                each.destroyed = true;
            foreach (Transform child in gameObject.transform.children.ToArray())
                Destroy(child.gameObject);
        }
    }

    public class GameObject : Object
    {
        /// <summary>Every game object of the loaded scene.</summary>
        internal static readonly List<GameObject> scene = new();
        internal readonly List<Component> components = new();

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            scene.Add(this);
            transform = AddComponent<Transform>();
        }

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Unlike Unity, it calls no Awake: the host calls it, once the fields are set.</summary>
        public Component AddComponent(Type componentType)
        {
            var component = (Component)Activator.CreateInstance(componentType);
            component.gameObject = this;
            component.name = name;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            if (!activeSelf && !includeInactive)
                return Array.Empty<T>();
            return components.OfType<T>()
                .Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>(includeInactive)))
                .ToArray();
        }

        /// <summary>Finds an active object by its path from a root, such as "A/B/C"; a trailing
        /// slash is ignored.</summary>
        public static GameObject Find(string name)
        {
            IEnumerable<Transform> level = scene.Select(gameObject => gameObject.transform).Where(t => t.parent == null);
            Transform found = null;
            foreach (string part in name.Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                found = level.FirstOrDefault(t => t.gameObject.activeSelf && t.name == part);
                if (found == null)
                    return null;
                level = found.children;
            }
            return found?.gameObject;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    /// <summary>Positions are world positions; a parent only places the object in the hierarchy.</summary>
    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 forward = new Vector3(0f, 0f, 1f);
        public Transform parent { get; private set; }
        internal readonly List<Transform> children = new();

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour { }

    public class ScriptableObject : Object { }

    public record struct Vector2(float x, float y);

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 zero => default;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public float magnitude => MathF.Sqrt(Dot(this, this));
        public Vector3 normalized => this * (1f / magnitude);
    }

    public record struct Color(float r, float g, float b, float a = 1f)
    {
        public static Color green => new(0f, 1f, 0f);
        public static Color red => new(1f, 0f, 0f);
        public static Color blue => new(0f, 0f, 1f);
        public static Color white => new(1f, 1f, 1f);
        public static Color magenta => new(1f, 0f, 1f);
        public static Color cyan => new(0f, 1f, 1f);
        public static Color yellow => new(1f, 0.92156863f, 0.015686275f);
        public override string ToString() => FormattableString.Invariant($"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})");
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public class Canvas : Behaviour
    {
        public bool pixelPerfect;
        public float referencePixelsPerUnit = 100f;
    }

    public class Camera : Behaviour { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) { }
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
    }

    public static class Mathf
    {
        public static float Floor(float f) => MathF.Floor(f);
        public static float Max(float a, float b) => MathF.Max(a, b);
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Transform transform;
        public float distance;
    }

    public static class Physics
    {
        /// <summary>Hits the nearest active object whose position lies within half a unit of the
        /// ray, ahead of its origin and within maxDistance. Colliders and layers are not modelled.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            foreach (GameObject gameObject in GameObject.scene.Where(g => g.activeSelf))
            {
                Vector3 toObject = gameObject.transform.position - ray.origin;
                float along = Vector3.Dot(toObject, ray.direction);
                if (along <= 0f || along > maxDistance || (hitInfo.transform != null && along >= hitInfo.distance))
                    continue;
                if ((toObject - ray.direction * along).magnitude <= 0.5f)
                    hitInfo = new RaycastHit { transform = gameObject.transform, distance = along };
            }
            return hitInfo.transform != null;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Unloads every object of the current scene; the new scene starts empty and the
        /// caller builds it.</summary>
        public static void LoadScene(string sceneName)
        {
            foreach (GameObject gameObject in GameObject.scene.ToArray())
                Object.Destroy(gameObject);
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>Placeholder: the plug-ins name this namespace but use nothing from it.</summary>
    public class Image : MonoBehaviour { }
}

namespace Unity.Collections.LowLevel.Unsafe
{
    /// <summary>Placeholder: the plug-ins name this namespace but use nothing from it.</summary>
    public static class UnsafeUtility { }
}

namespace Unity.Netcode
{
    public class NetworkBehaviour : UnityEngine.MonoBehaviour
    {
        /// <summary>One machine plays every part here, so it owns every object.</summary>
        public bool IsOwner { get; set; } = true;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text = "";
        public UnityEngine.Color color = UnityEngine.Color.white;
    }

    public class TMP_InputField : UnityEngine.MonoBehaviour
    {
        public string text = "";
    }
}
