// Stand-in for the engine's player loop, not part of its API: the host (example/) registers its
// scenes and prefabs here and runs frames of 1/60 s in the engine's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        // The objects of the loaded scene, in the order they were made.
        public static readonly List<GameObject> objects = new List<GameObject>();
        // What the phone was asked: each native call and each vibration.
        public static readonly List<string> calls = new List<string>();
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static readonly Dictionary<string, GameObject> resources = new Dictionary<string, GameObject>();
        internal static readonly List<Timer> timers = new List<Timer>();
        internal static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();
        internal static int? nextScene;
        internal static bool loading, tap, back;
        const float Margin = 1e-4f;

        // An Invoke, InvokeRepeating or coroutine.
        internal class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public IEnumerator routine;
            public float due, repeat;
            public bool stopped;
        }

        // Build index i is the i-th scene added.
        public static void AddScene(string name, Action build)
        {
            scenes.Add((name, build));
        }

        // A prefab lives outside the scene.
        public static void AddResource(string path, GameObject prefab)
        {
            foreach (GameObject o in Tree(prefab))
            {
                objects.Remove(o);
            }
            resources[path] = prefab;
        }

        internal static void Phone(string call)
        {
            calls.Add(call);
            Console.WriteLine("phone: " + call);
        }

        public static void Frame(bool tap = false, bool back = false)
        {
            Engine.tap = tap;
            Engine.back = back;
            Time.frames++;
            MonoBehaviour[] scripts = Components<MonoBehaviour>().ToArray();
            foreach (MonoBehaviour b in scripts.Where(b => !b.started && Runs(b)))
            {
                b.started = true;
                b.Send("Start");
            }
            foreach (MonoBehaviour b in scripts.Where(Runs))
            {
                b.Send("Update");
            }
            foreach (Timer t in timers.ToArray())
            {
                t.stopped |= t.owner.destroyed;
                if (t.stopped || t.due > Time.time + Margin)
                {
                    continue;
                }
                if (t.routine != null)
                {
                    Step(t);
                }
                else
                {
                    t.due += t.repeat;
                    t.stopped = t.repeat <= 0;
                    t.owner.Send(t.method);
                }
            }
            timers.RemoveAll(t => t.stopped);
            foreach (Animator a in Components<Animator>())
            {
                a.Advance(Time.deltaTime);
            }
            // Physics steps once a frame, after Update, coroutines and animators, by the frame's
            // 1/60 s; Unity steps it before Update on its own fixed timestep.
            Physics.Simulate(Time.deltaTime);
            Engine.tap = Engine.back = false;
            foreach (var d in destroys.Where(d => d.due <= Time.time + Margin).ToArray())
            {
                destroys.Remove(d);
                Remove(d.obj);
            }
            if (nextScene != null)
            {
                Load(scenes[nextScene.Value].build);
            }
        }

        internal static void Step(Timer t)
        {
            try
            {
                t.stopped |= !t.routine.MoveNext();
                t.due = Time.time + (t.routine.Current is WaitForSeconds w ? w.seconds : 0);
            }
            catch (Exception e)
            {
                Debug.Log(e.GetType().Name + ": " + e.Message + " (" + t.method + ")");
                t.stopped = true;
            }
        }

        // Enabled components of active scene objects.
        internal static IEnumerable<T> Components<T>()
        {
            return objects.Where(o => o.activeInHierarchy).ToArray()
                .SelectMany(o => o.components.Where(c => !(c is Behaviour b) || b.enabled).OfType<T>());
        }

        static bool Runs(MonoBehaviour b)
        {
            return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        // Awake the first time an object is active, OnEnable each time it becomes active.
        internal static void Activate(GameObject go)
        {
            if (loading || !go.activeInHierarchy || !objects.Contains(go))
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                Wake(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Activate(child.gameObject);
            }
        }

        internal static void Wake(Component c)
        {
            if (c is MonoBehaviour b)
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    b.Send("Awake");
                }
                if (b.enabled)
                {
                    b.Send("OnEnable");
                }
            }
        }

        static List<GameObject> Tree(GameObject go)
        {
            var all = new List<GameObject> { go };
            foreach (Transform child in go.transform.children)
            {
                all.AddRange(Tree(child.gameObject));
            }
            return all;
        }

        static void Remove(Object obj)
        {
            if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            var go = (GameObject)obj;
            go.transform.Attach(null);
            foreach (GameObject o in Tree(go))
            {
                o.destroyed = true;
                o.components.ForEach(x => x.destroyed = true);
                objects.Remove(o);
            }
        }

        // Every scene object goes, with its invokes and coroutines, then the scene is built.
        static void Load(Action build)
        {
            nextScene = null;
            foreach (GameObject o in objects.ToArray())
            {
                Remove(o);
            }
            timers.Clear();
            destroys.Clear();
            loading = true;
            build();
            loading = false;
            foreach (GameObject o in objects.ToArray())
            {
                if (o.activeInHierarchy)
                {
                    o.components.ToList().ForEach(Wake);
                }
            }
        }
    }
}
