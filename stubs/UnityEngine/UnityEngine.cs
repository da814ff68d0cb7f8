/**
 * Stand-in for the Unity engine, which is not rebuilt here: the members that the five scripts call,
 * and the few that the example needs to play the engine's part (building objects, sending the
 * engine's messages, stepping a frame). Nothing is drawn, no physics runs and no sound is heard.
 * */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        /** A copy of the object with its components and children, placed at position. */
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject { tag = original.tag };
            copy.SetActive(original.activeSelf);
            foreach (var component in original.components)
                if (!(component is Transform))
                    copy.components.Add(component.CopyFor(copy));
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (Transform child in original.transform)
            {
                var offset = child.position - original.transform.position;
                Instantiate(child.gameObject, position + offset, child.rotation).transform.parent = copy.transform;
            }
            return copy;
        }

        /** The object and its children are gone at once. */
        public static void DestroyImmediate(GameObject target)
        {
            GameObject.all.Remove(target);
            foreach (Transform child in target.transform)
                DestroyImmediate(child.gameObject);
        }

        /** The object and its children survive scene loads. */
        public static void DontDestroyOnLoad(GameObject target)
        {
            target.kept = true;
        }
    }

    public class GameObject : Object
    {
        /** Every object of the loaded scenes, in the order they were made. */
        public static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject()
        {
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool keptOnLoad => transform.parent == null ? kept : transform.parent.gameObject.keptOnLoad;

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return all.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var component in components)
                if (component is T found)
                    return found;
            return default;
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        /** Calls the method of that name, public or not, on every component that has it. */
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var component in components.ToArray())
            {
                var method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method != null)
                    method.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component CopyFor(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> children = new List<Transform>();
        private Transform parent_transform;
        private Vector3 local_position;
        public Quaternion rotation;

        public Vector3 position
        {
            get => parent_transform == null ? local_position : parent_transform.position + local_position;
            set => local_position = parent_transform == null ? value : value - parent_transform.position;
        }

        /** Setting it makes the object a child, keeping where it stands. */
        public Transform parent
        {
            get => parent_transform;
            set
            {
                var keep = position;
                parent_transform?.children.Remove(this);
                parent_transform = value;
                value?.children.Add(this);
                position = keep;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public class MonoBehaviour : Component
    {
        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float wait;
        }
        private static readonly List<Routine> running = new List<Routine>();

        /** Runs the coroutine at once to its first yield. */
        public void StartCoroutine(IEnumerator routine)
        {
            Resume(new Routine { owner = this, body = routine });
        }

        public void StopAllCoroutines()
        {
            running.RemoveAll(r => r.owner == this);
        }

        /** Resumes the coroutines whose wait is over after this much game time. */
        public static void StepCoroutines(float time)
        {
            foreach (var routine in running.ToArray())
            {
                // Skips those stopped meanwhile, and drops those whose object is gone.
                if (!running.Remove(routine) || !GameObject.all.Contains(routine.owner.gameObject))
                    continue;
                routine.wait -= time;
                if (routine.wait > 0f)
                    running.Add(routine);
                else
                    Resume(routine);
            }
        }

        private static void Resume(Routine routine)
        {
            if (!routine.body.MoveNext())
                return;
            routine.wait = (routine.body.Current as WaitForSeconds)?.seconds ?? 0f;
            running.Add(routine);
        }
    }

    /** Waits this long in game time, which stands still while the time scale is 0. */
    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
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

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static float Distance(Vector3 a, Vector3 b)
        {
            var d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }
    }

    public struct Quaternion
    {
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Vector3 GetPoint(float distance)
        {
            return origin + direction * distance;
        }
    }

    public class Camera : Component
    {
        /** The camera tagged MainCamera. */
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").FirstOrDefault()?.GetComponent<Camera>();

        /** Looks along z; one screen unit is one world unit. */
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray { origin = transform.position + new Vector3(position.x, position.y, 0f), direction = new Vector3(0f, 0f, 1f) };
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition;
    }

    public class Rigidbody : Component
    {
        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public class Sprite
    {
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
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color;
    }

    public class AudioClip
    {
        public float length;
    }

    /** Plays nothing aloud: it is playing while its clip lasts, in real time. */
    public class AudioSource : Component
    {
        public float volume = 1f;
        public AudioClip clip;
        private float started = float.NegativeInfinity;

        public bool isPlaying => clip != null && Time.realtimeSinceStartup - started < clip.length;

        public void Play()
        {
            started = Time.realtimeSinceStartup;
        }
    }

    public static class Random
    {
        private static readonly System.Random source = new System.Random();

        /** The upper bound is excluded. */
        public static int Range(int minInclusive, int maxExclusive)
        {
            return source.Next(minInclusive, maxExclusive);
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;

        /** Real seconds since the program started. */
        public static float realtimeSinceStartup => (float)(DateTime.Now - Process.GetCurrentProcess().StartTime).TotalSeconds;
    }

    /** Kept in a file in the working directory: read on first use, written by Save. */
    public static class PlayerPrefs
    {
        public const string path = "PlayerPrefs.txt";
        private static Dictionary<string, int> values;

        private static Dictionary<string, int> Values => values ??= File.Exists(path)
            ? File.ReadAllLines(path).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key)
        {
            return Values.TryGetValue(key, out int value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void Save()
        {
            File.WriteAllLines(path, Values.Select(pair => pair.Key + "=" + pair.Value));
        }

        /** Drops what is held, so that the next use reads the file again, as a new run does. */
        public static void Reload()
        {
            values = null;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        /** Only pauses the editor: a built game goes on. */
        public static void Break()
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeFieldAttribute : Attribute
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /** The scene asked for during this frame: the engine loads it at the frame's end. */
        public static string requested;

        public static void LoadScene(string sceneName)
        {
            requested = sceneName;
        }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Component
    {
        public string text = "";
    }
}
