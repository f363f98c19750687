// A plain stand-in of the Unity engine's core (UnityEngine), not Unity: only the members the
// package calls, plus the host's few (Screen.SetResolution, SceneManager.CreateScene and
// SetActiveScene, AudioListener.FilterRead). Objects keep what they are told; messages such as
// Awake or Update run by name, as Unity runs them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static T FindObjectOfType<T>() where T : Object =>
            GameObject.all.SelectMany(gameObject => gameObject.components).OfType<T>().FirstOrDefault();

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            throw new NotSupportedException("The stand-in has no prefabs to clone.");
        }

        /// <summary>
        /// Destroys a GameObject at once, where Unity waits for the frame's end: OnDisable then
        /// OnDestroy on each of its components. Null or an object already gone is let be.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is not GameObject gameObject || !GameObject.all.Remove(gameObject))
                return;
            foreach (var component in gameObject.components)
            {
                component.Call("OnDisable");
                component.Call("OnDestroy");
            }
        }

        /// <summary>
        /// The stand-in unloads nothing on a scene change, so every object outlives it already.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new();
        internal readonly List<Component> components = new();

        public GameObject(string name)
        {
            this.name = name;
            all.Add(this);
        }

        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            components.Add(component);
            component.Call("Awake");
            component.Call("OnEnable");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject Find(string name) => all.FirstOrDefault(gameObject => gameObject.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        /// <summary>
        /// Runs a message by name; as in Unity, an exception in it is logged and not thrown on.
        /// </summary>
        internal void Call(string message, params object[] args)
        {
            try
            {
                GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public class Transform : Component
    {
        public Vector3 position;
    }

    public class RectTransform : Transform
    {
    }

    public class AudioListener : Behaviour
    {
        /// <summary>
        /// The host's audio mixer: runs a buffer through the filters on this listener's GameObject.
        /// </summary>
        public void FilterRead(float[] data, int channels)
        {
            foreach (var component in gameObject.components.ToList())
                component.Call("OnAudioFilterRead", data, channels);
        }
    }

    public class AudioSource : Behaviour
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public float magnitude => MathF.Sqrt(x * x + y * y);

        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);

        public override string ToString() => $"({x}, {y})";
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
    }

    public struct Vector2Int
    {
        public int x, y;

        public Vector2Int(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public override string ToString() => $"({x}, {y})";
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public override string ToString() => $"(x:{x}, y:{y}, width:{width}, height:{height})";
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, rawPosition, deltaPosition;
        public float deltaTime;
        public int tapCount;
        public TouchPhase phase;
        public float pressure, maximumPossiblePressure;
        public TouchType type;
        public float radius, radiusVariance;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled,
    }

    public enum TouchType
    {
        Direct,
        Indirect,
        Stylus,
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
        private static Scene s_ActiveScene;

        public static event Action<Scene, Scene> activeSceneChanged;

        public static Scene CreateScene(string sceneName) => new() { name = sceneName };

        public static bool SetActiveScene(Scene scene)
        {
            var previous = s_ActiveScene;
            s_ActiveScene = scene;
            activeSceneChanged?.Invoke(previous, scene);
            return true;
        }

        /// <summary>
        /// Unity reloads the scripts' domain on entering play mode, which drops the last play
        /// session's scene callbacks.
        /// </summary>
        internal static void ReloadDomain() => activeSceneChanged = null;
    }
}

namespace UnityEngine.UIElements
{
    /// <summary>
    /// Only a using names this namespace; a namespace is seen from another assembly by its types.
    /// </summary>
    internal class VisualElement
    {
    }
}
