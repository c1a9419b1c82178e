// A plain stand-in for the Unity engine, which can't be had here: only the members that the scripts
// in src/ and the host's side (example/ and tests/) call. No physics simulation, no rendering.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public class GameObject
    {
        public string name;
        public string tag = "Untagged";
        public Transform transform;
        public bool activeSelf { get; private set; } = true;
        List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Unity calls Awake as soon as a script is added to an active object; this stub calls
            // nothing, so the host sends Awake itself.
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        /// <summary>
        /// Only the flag changes here and SendMessage still reaches the object, while Unity sends
        /// no Update to an inactive object's scripts.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        // Calls the method of that name, private ones too, on each component that has one; a method
        // with no parameter is called without the value.
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component component in components.ToArray())
            {
                MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // A message no component takes is dropped silently here, while Unity's SendMessage
                // logs an error by default.
                method?.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
            }
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component { }

    public class Transform : Component
    {
        public Vector3 position, localEulerAngles;
        public string name => gameObject.name;
    }

    public class Animator : Component
    {
        Dictionary<string, bool> flags = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => flags[name] = value;
        public bool GetBool(string name) => flags.TryGetValue(name, out bool value) && value;
    }

    public enum RigidbodyConstraints2D { None = 0, FreezeRotation = 4 }

    public enum ForceMode2D { Force, Impulse }

    // A body of mass 1: an impulse changes the velocity at once, a force over one fixed step.
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float rotation;
        public RigidbodyConstraints2D constraints;

        /// <summary>
        /// The stub adds no gravity and never moves the body by its velocity, which Unity's physics
        /// step does.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) =>
            velocity += mode == ForceMode2D.Impulse ? force : force * Time.deltaTime;
    }

    public class Collider2D : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider2D : Collider2D { }

    public class CircleCollider2D : Collider2D { }

    public struct ContactPoint2D
    {
        public Vector2 normal;
    }

    public class Collision2D
    {
        public GameObject gameObject;
        public ContactPoint2D[] contacts;
        public Transform transform => gameObject.transform;

        public Collision2D(GameObject other, Vector2 normal)
        {
            gameObject = other;
            contacts = new[] { new ContactPoint2D { normal = normal } };
        }
    }

    public struct Vector2
    {
        public float x, y;
        public static Vector2 up => new Vector2(0, 1);

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    // Keeps the Euler angles and turns a vector about z, then x, then y, as Unity does.
    public struct Quaternion
    {
        Vector3 euler;

        public static Quaternion Euler(float x, float y, float z) => new Quaternion { euler = new Vector3(x, y, z) };

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Turn(ref v.x, ref v.y, q.euler.z);
            Turn(ref v.y, ref v.z, q.euler.x);
            Turn(ref v.z, ref v.x, q.euler.y);
            return v;
        }

        static void Turn(ref float a, ref float b, float degrees)
        {
            double r = degrees * Math.PI / 180, cos = Math.Cos(r), sin = Math.Sin(r);
            float turned = (float)(a * cos - b * sin);
            b = (float)(a * sin + b * cos);
            a = turned;
        }
    }

    public enum KeyCode { A, D, Escape }

    // As Unity's default input manager: keys by lower-case name, "Horizontal" is d minus a and
    // "Jump" is space. The host names the keys held in each frame.
    public static class Input
    {
        static HashSet<string> held = new HashSet<string>(), before = new HashSet<string>();

        public static void SetKeys(params string[] names)
        {
            before = held;
            held = new HashSet<string>(names);
        }

        public static bool GetKey(string name) => held.Contains(name);
        public static bool GetKey(KeyCode key) => GetKey(key.ToString().ToLower());
        public static bool GetKeyDown(string name) => GetKey(name) && !before.Contains(name);
        public static bool GetKeyDown(KeyCode key) => GetKeyDown(key.ToString().ToLower());
        public static bool GetButton(string buttonName) =>
            buttonName == "Jump" ? GetKey("space") : throw new ArgumentException(buttonName + " is not set up");
        /// <summary>
        /// Gives -1, 0 or 1 at once, like Unity's GetAxisRaw; Unity's GetAxis ramps the default
        /// Horizontal axis.
        /// </summary>
        public static float GetAxis(string axisName) =>
            axisName == "Horizontal" ? (GetKey("d") ? 1 : 0) - (GetKey("a") ? 1 : 0) : throw new ArgumentException(axisName + " is not set up");
    }

    public static class Time
    {
        // The fixed step: the host runs one physics step a frame.
        public static float deltaTime => 0.02f;
        /// <summary>
        /// Changing it changes nothing else here; in Unity timeScale 0 also makes deltaTime 0.
        /// </summary>
        public static float timeScale = 1f;
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static Scene active;
        /// <summary>
        /// Only the name changes and every object lives on; Unity's LoadScene unloads the current
        /// scene's objects.
        /// </summary>
        public static void LoadScene(string sceneName) => active = new Scene { name = sceneName };
        public static Scene GetActiveScene() => active;
    }
}
