// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement). It renders
// nothing: it holds only the types and members the game's scripts call, the engine behaviour they rely
// on (Awake on first activation, Start, coroutines, scene loads at the end of a frame, messages), and the
// few members a host needs to build scenes and run frames (SceneManager.SetBuildList and RunFrame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static Object FindObjectOfType(Type type)
        {
            // Only MonoBehaviours are searched here, whereas Unity also finds other components
            // such as a Transform.
            return SceneManager.Behaviours().FirstOrDefault(type.IsInstanceOfType);
        }

        /// <summary>
        /// Only a GameObject is accepted here, whereas Unity also takes a component and keeps its
        /// object's hierarchy.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).transform.root.gameObject.keptOnLoad = true;
        }

        public static void DestroyImmediate(Object target)
        {
            // Only a component is accepted here, whereas Unity also destroys a GameObject passed
            // in.
            Component component = (Component)target;
            component.gameObject.components.Remove(component);
            component.gameObject = null; // as in the engine, a destroyed component no longer reaches its object
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keptOnLoad;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<RectTransform>();
            SceneManager.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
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

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value)
                SceneManager.Awaken();
        }

        public static GameObject Find(string name)
        {
            // Only the name is matched here, whereas Unity also takes a path with slashes and
            // walks the hierarchy.
            return SceneManager.objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return SceneManager.objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();
        }

        /// <summary>Calls the method on every script of this object, private ones too, converting a text
        /// argument to the parameter's type.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (MonoBehaviour script in GetComponents<MonoBehaviour>())
            {
                MethodInfo method = SceneManager.Method(script, methodName);
                if (method == null)
                    continue;
                received = true;
                ParameterInfo[] parameters = method.GetParameters();
                // Text is converted to the parameter type here, whereas Unity passes the value
                // unchanged.
                SceneManager.Safely(() => method.Invoke(script, parameters.Length == 0 ? null
                    : new[] { value is string text ? Convert.ChangeType(text, parameters[0].ParameterType, CultureInfo.InvariantCulture) : value }));
            }
            if (!received)
                Debug.Log("SendMessage " + methodName + " has no receiver on " + name + "!");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        private readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Transform root { get { return parent == null ? this : parent.root; } }
        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>A direct child of that name, active or not.</summary>
        public Transform Find(string childName)
        {
            // A path with slashes finds nothing here, whereas Unity walks it.
            return children.FirstOrDefault(c => c.name == childName);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition, offsetMin, offsetMax;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine)
        {
            SceneManager.StartRoutine(this, routine);
        }

        public void StartCoroutine(string methodName)
        {
            StartCoroutine((IEnumerator)SceneManager.Method(this, methodName).Invoke(this, null));
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0}, {1})", x, y);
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
    }

    /// <summary>Holds its parameters and the state last played; no animation runs.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public string currentState = "";

        public bool GetBool(string parameter)
        {
            return bools.TryGetValue(parameter, out bool value) && value;
        }

        public void SetBool(string parameter, bool value)
        {
            bools[parameter] = value;
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            // Layer and time are ignored, unlike Unity.
            currentState = stateName;
        }
    }

    public class CanvasGroup : Component
    {
        public bool blocksRaycasts = true;
    }

    /// <summary>No sound is heard here: Play marks the source as playing.</summary>
    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // isPlaying stays true here, whereas in Unity it turns false when the clip ends.
            isPlaying = true;
        }
    }

    /// <summary>A blank placeholder for the game's art.</summary>
    public class Sprite : Object
    {
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        internal static double now;
        public static float time { get { return (float)now; } }
    }

    public static class Application
    {
        public static string loadedLevelName { get { return SceneManager.loadedName; } }

        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadLevel(string name)
        {
            SceneManager.LoadScene(name);
        }
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, string> prefs = new Dictionary<string, string>();

        public static string GetString(string key)
        {
            return prefs.TryGetValue(key, out string value) ? value : "";
        }

        public static void SetString(string key, string value)
        {
            prefs[key] = value;
        }

        /// <summary>
        /// Nothing is written here, whereas Unity writes the preferences to disk.
        /// </summary>
        public static void Save()
        {
        }

        public static void DeleteAll()
        {
            prefs.Clear();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        private float fill = 1;
        public Sprite sprite;
        public float fillAmount { get { return fill; } set { fill = Math.Clamp(value, 0f, 1f); } }
    }

    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>The build list, the objects of the loaded scenes, their coroutines and the frame loop.</summary>
    public static class SceneManager
    {
        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int resumeFrame;
            public double resumeTime;
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static string loadedName = "";
        private static (string name, Action build)[] buildList = new (string, Action)[0];
        private static List<Routine> routines = new List<Routine>();
        private static string pendingScene;
        private static int frame;
        private static bool building;

        /// <summary>Host: the scenes by build index, each made by its action; clears the world and the clock.</summary>
        public static void SetBuildList(params (string name, Action build)[] scenes)
        {
            buildList = scenes;
            objects.Clear();
            routines.Clear();
            pendingScene = null;
            loadedName = "";
            frame = 0;
            Time.now = 0;
        }

        public static void LoadScene(string sceneName)
        {
            if (buildList.Any(s => s.name == sceneName))
                pendingScene = sceneName;
            else
                Debug.Log("Scene '" + sceneName + "' is not in the build list.");
        }

        /// <summary>Host: one frame: Start for new scripts, the coroutines that are due, then a pending scene load.</summary>
        public static void RunFrame(float deltaTime = 1f / 60)
        {
            frame++;
            Time.now += deltaTime;
            foreach (MonoBehaviour script in Behaviours().Where(s => s.awoken && !s.started && s.enabled))
            {
                script.started = true;
                Call(script, "Start");
            }
            foreach (Routine routine in routines.ToList())
            {
                if (!routine.owner.gameObject.activeInHierarchy || !objects.Contains(routine.owner.gameObject))
                    routines.Remove(routine);
                else if (frame >= routine.resumeFrame && Time.now >= routine.resumeTime)
                    Step(routine);
            }
            if (pendingScene != null)
                Load();
        }

        private static void Load()
        {
            int index = Array.FindIndex(buildList, s => s.name == pendingScene);
            pendingScene = null;
            objects.RemoveAll(o => !o.transform.root.gameObject.keptOnLoad);
            loadedName = buildList[index].name;
            building = true;
            buildList[index].build();
            building = false;
            Awaken();
            foreach (MonoBehaviour script in Behaviours())
                Call(script, "OnLevelWasLoaded", index);
        }

        internal static List<MonoBehaviour> Behaviours()
        {
            return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList();
        }

        /// <summary>Awake, once, for every script whose object is now active.</summary>
        internal static void Awaken()
        {
            if (building)
                return;
            foreach (MonoBehaviour script in Behaviours().Where(s => !s.awoken))
            {
                script.awoken = true;
                Call(script, "Awake");
            }
        }

        private static void Call(MonoBehaviour script, string methodName, params object[] arguments)
        {
            MethodInfo method = Method(script, methodName);
            if (method != null)
                Safely(() => method.Invoke(script, method.GetParameters().Length == 0 ? null : arguments));
        }

        /// <summary>A script's method of that name, private ones too; the first where it is overloaded.</summary>
        internal static MethodInfo Method(MonoBehaviour script, string methodName)
        {
            return script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(m => m.Name == methodName);
        }

        /// <summary>As the engine does, an exception in a script is printed and the game goes on.</summary>
        internal static void Safely(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.Log((e is TargetInvocationException ? e.InnerException : e).ToString());
            }
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Step(routine);
        }

        private static void Step(Routine routine)
        {
            bool running = false;
            Safely(() => running = routine.body.MoveNext());
            if (!running)
            {
                routines.Remove(routine);
                return;
            }
            routine.resumeFrame = frame + 1;
            routine.resumeTime = routine.body.Current is WaitForSeconds wait ? Time.now + wait.seconds : 0;
        }
    }
}
