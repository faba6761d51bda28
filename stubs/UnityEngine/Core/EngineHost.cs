// Stand-in for the Unity engine's player loop: the objects of the loaded scenes, the order of
// messages (Awake/OnEnable, Start, FixedUpdate with the physics step, Update, coroutines,
// LateUpdate, destroys at the end of the frame) and a fixed frame step of 1/60 s.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameStep = 1f / 60f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> allComponents = new List<Component>();
        static readonly List<(Object obj, float time)> pendingDestroys = new List<(Object, float)>();
        static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        static float fixedAccumulator;
        internal static int buildingDepth;
        internal static int buildingScene;

        /// <summary>Exceptions thrown by scripts during messages, as Unity logs them.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        internal static void Register(GameObject go) => objects.Add(go);

        internal static void RegisterComponent(Component c)
        {
            var attr = c.GetType().GetCustomAttribute<DefaultExecutionOrder>(true);
            c.executionOrder = attr?.order ?? 0;
            allComponents.Add(c);
        }

        internal static IEnumerable<GameObject> AllGameObjects() => objects.Where(o => !o.destroyed).ToArray();

        /// <summary>
        /// Counts the root objects of all loaded scenes, DontDestroyOnLoad ones included, as one
        /// list, while Unity numbers a root's sibling index within its own scene.
        /// </summary>
        internal static int RootIndex(Transform t) => objects.Where(o => o.transform.parent == null).ToList().IndexOf(t.gameObject);

        /// <summary>Builds objects without Awake or OnEnable until the outermost call ends, as a scene
        /// load does once all of its objects exist.</summary>
        public static void Build(Action build)
        {
            int before = allComponents.Count;
            buildingDepth++;
            try
            {
                build();
            }
            finally
            {
                buildingDepth--;
            }
            if (buildingDepth == 0)
            {
                ActivateAll(allComponents.Skip(before).ToList());
            }
        }

        internal static void ActivateAll(List<Component> list)
        {
            foreach (var c in list.OrderBy(c => c.executionOrder).ToList())
            {
                if (!c.destroyed && c.gameObject.activeInHierarchy)
                {
                    Activate(c);
                }
            }
        }

        internal static void Activate(Component c)
        {
            if (c.destroyed)
            {
                return;
            }
            if (!(c is MonoBehaviour))
            {
                if (!c.awoken)
                {
                    c.awoken = true;
                    if (c is Behaviour b0 && b0.enabled)
                    {
                        c.enabledCalled = true;
                        Messages.Call(c, "OnEnable");
                    }
                }
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                Messages.Call(c, "Awake");
            }
            if (!c.destroyed && ((Behaviour)c).enabled && !c.enabledCalled && c.gameObject.activeInHierarchy)
            {
                c.enabledCalled = true;
                Messages.Call(c, "OnEnable");
            }
        }

        static void Deactivate(Component c)
        {
            if (c.enabledCalled)
            {
                c.enabledCalled = false;
                Messages.Call(c, "OnDisable");
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b.gameObject.activeInHierarchy || buildingDepth > 0)
            {
                return;
            }
            if (b.enabled)
            {
                Activate(b);
            }
            else
            {
                Deactivate(b);
            }
        }

        static void Collect(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (var c in go.transform.children.ToArray())
            {
                Collect(c.gameObject, list);
            }
        }

        internal static void HierarchyActivationChanged(GameObject root, bool wasActive)
        {
            bool now = root.activeInHierarchy;
            if (now == wasActive || buildingDepth > 0)
            {
                return;
            }
            var list = new List<GameObject>();
            Collect(root, list);
            if (now)
            {
                foreach (var go in list)
                {
                    if (go.activeInHierarchy)
                    {
                        foreach (var c in go.components.ToArray())
                        {
                            Activate(c);
                        }
                    }
                }
            }
            else
            {
                DeactivateAll(list);
            }
        }

        /// <summary>Stops the coroutines of each script and sends OnDisable, as a deactivation does.</summary>
        static void DeactivateAll(List<GameObject> list)
        {
            foreach (var go in list)
            {
                foreach (var c in go.components.ToArray())
                {
                    (c as MonoBehaviour)?.StopAllCoroutines();
                    Deactivate(c);
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            pendingDestroys.Add((obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                var list = new List<GameObject>();
                Collect(go, list);
                DeactivateAll(list);
                foreach (var g in list)
                {
                    foreach (var c in g.components.ToArray())
                    {
                        if (c.awoken && c is MonoBehaviour)
                        {
                            Messages.Call(c, "OnDestroy");
                        }
                        c.destroyed = true;
                    }
                }
                go.transform.parent?.children.Remove(go.transform);
                foreach (var g in list)
                {
                    g.destroyed = true;
                    objects.Remove(g);
                }
                allComponents.RemoveAll(c => c.destroyed);
            }
            else if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                }
                Deactivate(comp);
                if (comp.awoken && comp is MonoBehaviour)
                {
                    Messages.Call(comp, "OnDestroy");
                }
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
                allComponents.Remove(comp);
            }
            else
            {
                if (obj is ScriptableObject)
                {
                    Messages.Call(obj, "OnDisable");
                    Messages.Call(obj, "OnDestroy");
                }
                obj.destroyed = true;
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time) => invokes.Add((target, method, Time.time + time));

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (i.target.destroyed)
                {
                    invokes.Remove(i);
                }
                else if (Time.time >= i.time && i.target.isActiveAndEnabled)
                {
                    invokes.Remove(i);
                    Messages.Call(i.target, i.method);
                }
            }
        }

        static List<Behaviour> Live()
            => allComponents.OfType<Behaviour>().Where(b => !b.destroyed).OrderBy(b => b.executionOrder).ToList();

        static void RunStarts()
        {
            foreach (var b in Live())
            {
                if (!b.started && b is MonoBehaviour && b.isActiveAndEnabled && b.enabledCalled)
                {
                    b.started = true;
                    Messages.Call(b, "Start");
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (var b in Live())
            {
                if (b is MonoBehaviour && b.started && b.isActiveAndEnabled)
                {
                    Messages.Call(b, message);
                }
            }
        }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            Time.BeginFrame(FrameStep);
            Input.BeginFrame();
            RunStarts();
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Broadcast("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }
            RunStarts();
            Broadcast("Update");
            RunInvokes();
            Coroutines.Resume();
            RunStarts();
            Broadcast("LateUpdate");
            RunDestroys();
            SceneManager.EndOfFrame();
            RunStarts();
        }

        static void RunDestroys()
        {
            foreach (var d in pendingDestroys.ToArray())
            {
                if (d.time <= Time.time)
                {
                    pendingDestroys.Remove(d);
                    DestroyNow(d.obj);
                }
            }
        }

        /// <summary>Destroys every object of the loaded scene that is not marked DontDestroyOnLoad.</summary>
        internal static void UnloadScene()
        {
            foreach (var go in objects.Where(o => o.transform.parent == null && !o.dontDestroy).ToArray())
            {
                DestroyNow(go);
            }
            pendingDestroys.RemoveAll(d => d.obj.destroyed);
        }

        /// <summary>
        /// Unity ignores Application.Quit in the editor and in a player ends the application,
        /// destroying its objects with OnDisable and OnDestroy; here only OnApplicationQuit goes to
        /// each awoken live script and QuitRequested is set, with no object destroyed.
        /// </summary>
        internal static void Quit()
        {
            foreach (var b in Live())
            {
                if (b is MonoBehaviour && b.awoken)
                {
                    Messages.Call(b, "OnApplicationQuit");
                }
            }
            QuitRequested = true;
        }

        /// <summary>Destroys everything and starts the clock again (a test's fresh start).</summary>
        public static void Reset()
        {
            // Destroying can make new objects (a tween started in OnDisable makes its driver).
            for (int pass = 0; pass < 3 && objects.Count > 0; pass++)
            {
                foreach (var go in objects.Where(o => o.transform.parent == null).ToArray())
                {
                    DestroyNow(go);
                }
            }
            objects.Clear();
            allComponents.Clear();
            pendingDestroys.Clear();
            invokes.Clear();
            Errors.Clear();
            Coroutines.Clear();
            fixedAccumulator = 0;
            QuitRequested = false;
            Time.Reset();
            Physics.Reset();
            Input.Reset();
            SceneManager.Reset();
        }
    }
}
