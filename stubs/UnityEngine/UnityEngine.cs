// A plain stand-in for the Unity engine: the objects, components and input that the scripts use,
// and the frame loop that the player runs. No rendering and no physics.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        internal bool destroyed;

        /// <summary>
        /// Unity delays the actual destruction until after the current Update loop. This stub marks
        /// the object destroyed at once, so it compares equal to null for the rest of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject gameObject)
            {
                foreach (Component component in gameObject.components)
                {
                    component.destroyed = true;
                }
                GameObject.all.Remove(gameObject);
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject.all.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>()).ToArray();
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            if (a is null || a.destroyed)
            {
                return b is null || b.destroyed;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            all.Add(this);
            transform = AddComponent<Transform>();
        }

        public static GameObject Find(string name)
        {
            return all.FirstOrDefault(o => o.activeSelf && o.name == name);
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public class MeshRenderer : Component
    {
        /// <summary>
        /// In Unity, reading material gives the renderer its own copy, named with " (Instance)"
        /// appended. This stub returns the assigned Material itself under its own name.
        /// </summary>
        public Material material;
    }

    public class Material : Object
    {
        public Color color;
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public override string ToString()
        {
            return $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
        }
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

        public override string ToString()
        {
            return $"({x:F1}, {y:F1}, {z:F1})";
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add((this, methodName, Engine.time + time));
        }

        // The engine calls a script's Start, Update and OnMouse methods by name, private or not.
        internal void Call(string methodName)
        {
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public static class Input
    {
        /// <summary>
        /// The keys pressed and the mouse buttons pressed or released in this frame, set by the player.
        /// </summary>
        public static readonly HashSet<string> keysDown = new HashSet<string>();
        public static readonly HashSet<int> buttonsDown = new HashSet<int>();
        public static readonly HashSet<int> buttonsUp = new HashSet<int>();

        /// <summary>
        /// Unity throws ArgumentException for a key name it does not know. This stub just returns
        /// false.
        /// </summary>
        public static bool GetKeyDown(string name)
        {
            return keysDown.Contains(name);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return buttonsDown.Contains(button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return buttonsUp.Contains(button);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.Error.WriteLine(message);
        }
    }

    /// <summary>
    /// The player's frame loop. The scene is every GameObject made and not destroyed.
    /// </summary>
    public static class Engine
    {
        public const float deltaTime = 1f / 32;
        public static float time;
        /// <summary>
        /// The object under the pointer, or null.
        /// </summary>
        public static GameObject hovered;
        static GameObject entered;
        internal static readonly List<(MonoBehaviour target, string method, float due)> invokes =
            new List<(MonoBehaviour, string, float)>();

        public static void Reset()
        {
            GameObject.all.Clear();
            invokes.Clear();
            time = 0;
            hovered = entered = null;
        }

        public static void Frame()
        {
            MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            if (hovered != entered)
            {
                Send(entered, "OnMouseExit");
                Send(hovered, "OnMouseEnter");
                entered = hovered;
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour != null && behaviour.gameObject.activeSelf)
                {
                    behaviour.Call("Update");
                }
            }
            foreach (var invoke in invokes.Where(i => i.due <= time).ToList())
            {
                invokes.Remove(invoke);
                if (invoke.target != null)
                {
                    invoke.target.Call(invoke.method);
                }
            }
            time += deltaTime;
            Input.keysDown.Clear();
            Input.buttonsDown.Clear();
            Input.buttonsUp.Clear();
        }

        static void Send(GameObject gameObject, string methodName)
        {
            if (gameObject != null)
            {
                foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>())
                {
                    behaviour.Call(methodName);
                }
            }
        }
    }
}
