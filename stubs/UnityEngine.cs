// Stand-in for the Unity engine's scripting API (UnityEngine, UnityEngine.UI,
// UnityEngine.SceneManagement), with only the members that src/ and the example call. The frame
// loop that drives it is in Engine.cs, the physics in Physics.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // The copy's references into the copied tree point at the copies.
            var map = new Dictionary<Object, Object>();
            // Only a GameObject is copied here; Unity's Instantiate also takes a component and
            // returns the copy's matching component.
            GameObject copy = Copy(original as GameObject, parent, map);
            copy.name = original.name + "(Clone)";
            foreach (Component c in map.Values.OfType<Component>())
            {
                c.Remap(map);
            }
            Engine.Activate(copy);
            return copy as T;
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { layer = source.layer, tag = source.tag };
            copy.active = source.active;
            copy.transform.Attach(parent);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localEulerAngles = source.transform.localEulerAngles;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                Component clone = c.Clone(copy);
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in source.transform.children)
            {
                Copy(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            Engine.destroys.Add((obj, Time.time + t));
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public readonly Transform transform;
        internal bool active = true;
        internal readonly List<Component> components = new List<Component>();

        // A new object enters the loaded scene.
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public static GameObject Find(string name)
        {
            // The name is matched whole; Unity also reads a name with '/' as a path through the
            // hierarchy.
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            active = value;
            // Deactivating calls no OnDisable here, unlike Unity.
            if (value)
            {
                Engine.Activate(this);
            }
            else
            {
                // Coroutines stop with their object.
                Engine.timers.ForEach(t => t.stopped |= t.routine != null && !t.owner.gameObject.activeInHierarchy);
            }
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            if (!Engine.loading && activeInHierarchy && Engine.objects.Contains(this))
            {
                Engine.Wake(c);
            }
            return c;
        }

        // Calls the method on every script of the object, as UnitySendMessage does.
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
            {
                received |= b.Send(methodName, value);
            }
            if (!received)
            {
                Debug.Log("SendMessage " + methodName + " has no receiver!");
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Clone(GameObject owner)
        {
            // MemberwiseClone copies every field, private and unserialized ones too, along with
            // the awoken and started flags, so a copy of a script that has already woken gets no
            // Awake or Start; Unity copies serialized fields only and wakes every copy.
            var c = (Component)MemberwiseClone();
            c.gameObject = owner;
            return c;
        }

        internal void Remap(Dictionary<Object, Object> map)
        {
            for (Type t = GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.GetValue(this) is Object o && map.TryGetValue(o, out Object copy))
                    {
                        f.SetValue(this, copy);
                    }
                }
            }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public void Invoke(string methodName, float time)
        {
            InvokeRepeating(methodName, time, 0);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.timers.Add(new Engine.Timer { owner = this, method = methodName, due = Time.time + time, repeat = repeatRate });
        }

        public void StartCoroutine(string methodName)
        {
            var routine = (IEnumerator)GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(this, null);
            var timer = new Engine.Timer { owner = this, method = methodName, routine = routine };
            Engine.timers.Add(timer);
            Engine.Step(timer);
        }

        public void StopCoroutine(string methodName)
        {
            Engine.timers.ForEach(t => t.stopped |= t.owner == this && t.routine != null && t.method == methodName);
        }

        // Calls a method of the script by name; an exception is printed, as the engine logs it.
        internal bool Send(string methodName, object value = null)
        {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null)
            {
                return false;
            }
            try
            {
                m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " (" + GetType().Name + "." + methodName + ")");
            }
            return true;
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localEulerAngles;

        // The parent's rotation is left out.
        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value);
        }

        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;

        public Vector3 forward
        {
            get
            {
                float x = localEulerAngles.x * MathF.PI / 180, y = localEulerAngles.y * MathF.PI / 180;
                // Only the local x and y angles count; z and the parent's rotation are ignored,
                // unlike Unity's world forward. For y 180 this gives (0, 0, -1).
                return new Vector3(MathF.Sin(y) * MathF.Cos(x), -MathF.Sin(x), MathF.Cos(y) * MathF.Cos(x));
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string n)
        {
            // Only direct children, by exact name; Unity's Find also takes a path such as a/b.
            return children.FirstOrDefault(c => c.name == n);
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += translation;
        }

        // Keeps the world position.
        public void SetParent(Transform p)
        {
            if (p == this)
            {
                return;
            }
            Vector3 world = position;
            Attach(p);
            position = world;
        }

        internal void Attach(Transform p)
        {
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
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

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && this == v;
        public override int GetHashCode() => (x, y, z).GetHashCode();
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 d = target - current;
            float m = d.magnitude;
            return m <= maxDistanceDelta ? target : current + d * (maxDistanceDelta / m);
        }
    }

    public enum Space { World }

    public enum KeyCode { Escape }

    public struct Color
    {
        /// <summary>
        /// This Color holds no channels; Unity's red is (1, 0, 0, 1).
        /// </summary>
        public static Color red => new Color();
    }

    public class HideInInspector : Attribute
    {
    }

    public class AudioSource : Behaviour
    {
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        // No renderer: nothing is drawn.
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }

    public static class Time
    {
        internal static int frames;
        /// <summary>
        /// A fixed step of 1/60 s, so time only moves with Engine.Frame: after 90 frames it is 1.5.
        /// Unity's step varies from frame to frame.
        /// </summary>
        public static float deltaTime => 1f / 60;
        public static float time => frames / 60f;
    }

    public static class Random
    {
        /// <summary>
        /// System.Random: a seed gives a different sequence from Unity's generator with that seed.
        /// </summary>
        static System.Random random = new System.Random();

        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }

        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    // True during the one frame that the host gives a tap or the back key.
    public static class Input
    {
        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && Engine.tap;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return key == KeyCode.Escape && Engine.back;
        }
    }

    // Held in memory for the run.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool HasKey(string key) => values.ContainsKey(key);
        /// <summary>
        /// A missing key throws KeyNotFoundException and a key of the other type
        /// InvalidCastException; Unity returns 0 or an empty string.
        /// </summary>
        public static int GetInt(string key) => (int)values[key];
        public static string GetString(string key) => (string)values[key];
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            return Engine.resources.GetValueOrDefault(path);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        Dictionary<string, int> values;
        AnimationClip playing;
        float played;

        public int GetInteger(string name)
        {
            return values?.GetValueOrDefault(name) ?? 0;
        }

        // A changed value v plays clip v, if the controller has one.
        public void SetInteger(string name, int value)
        {
            if (GetInteger(name) == value)
            {
                return;
            }
            (values ??= new Dictionary<string, int>())[name] = value;
            AnimationClip[] clips = runtimeAnimatorController?.animationClips;
            if (clips != null)
            {
                // Unity picks states through the controller's parameters and transitions; here the
                // value indexes animationClips directly, and a value out of range stops playback.
                playing = value >= 0 && value < clips.Length ? clips[value] : null;
                played = 0;
            }
        }

        internal void Advance(float deltaTime)
        {
            if (playing == null)
            {
                return;
            }
            float from = played;
            played += deltaTime;
            // Clips neither loop nor end here, since length is never read, so each event fires at
            // most once after each SetInteger.
            foreach (AnimationEvent e in playing.events.Where(e => e.time > from && e.time <= played).ToArray())
            {
                gameObject.SendMessage(e.functionName);
            }
        }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips;
    }

    public class AnimationClip : Object
    {
        public float length;
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

        public void AddEvent(AnimationEvent evt)
        {
            events.Add(evt);
        }
    }

    public class AnimationEvent
    {
        public string functionName;
        public float time;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour
    {
        float fill = 1;

        // Kept within 0..1, as the engine does.
        public float fillAmount
        {
            get => fill;
            set => fill = Math.Clamp(value, 0f, 1f);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    // The scene is built at the end of the frame.
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.nextScene = sceneBuildIndex;
        }

        public static void LoadScene(string sceneName)
        {
            // An unknown name gives -1, and the next Frame throws on scenes[-1]; Unity logs an
            // error and loads nothing.
            Engine.nextScene = Engine.scenes.FindIndex(s => s.name == sceneName);
        }
    }
}
