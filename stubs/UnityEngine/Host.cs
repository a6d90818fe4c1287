// Stands in for Unity's engine: the player loop. Awake on activation, Start before the first
// Update, Update, coroutines, OnGUI, then end-of-frame Destroy, screenshots and scene loads;
// OnApplicationPause, with false just after Awake as Unity sends it at start.
// The player (the start) drives it: it runs frames, sets the input and reads the objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameStep = 1f / 60f;

        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static string pendingScene;
        static int frame;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// Every live object, roots in order and each one's children depth first (draw order).
        public static IEnumerable<GameObject> Walk() => roots.ToList().SelectMany(Subtree);

        static IEnumerable<GameObject> Subtree(Transform t) => new[] { t.gameObject }.Concat(t.children.ToList().SelectMany(Subtree));

        public static IEnumerable<string> GuiLabels => GUI.labels;

        /// Destroys everything and clears the engine's global state, for a fresh start.
        public static void Reset()
        {
            foreach (var root in roots.ToList()) DestroyNow(root.gameObject);
            pendingDestroy.Clear();
            coroutines.Clear();
            pendingScene = null;
            Application.screenshots.Clear();
            frame = 0;
            Time.Reset();
            Input.Reset();
            GUI.labels.Clear();
            Social.Reset();
            SceneManager.Reset();
        }

        public static void SetMouse(Vector3 position, bool held, bool pressBegan)
        {
            Input.mousePosition = position;
            Input.held = held;
            Input.down = pressBegan;
        }

        public static void SetKey(KeyCode key, bool held)
        {
            if (held) Input.keys.Add(key);
            else Input.keys.Remove(key);
        }

        public static void RunFrame()
        {
            frame++;
            // Each frame advances time by a fixed 1/60 second, whatever real time passed, unlike
            // Unity's measured deltaTime.
            Time.Advance(FrameStep);
            var list = behaviours.ToArray();
            foreach (var b in list.Where(Live))
            {
                if (b.started) continue;
                b.started = true;
                Call(b, "Start");
            }
            // Only Update runs here; FixedUpdate and LateUpdate are never called, unlike Unity.
            foreach (var b in list.Where(b => b.started && Live(b))) Call(b, "Update");
            // Every coroutine resumes once per frame whatever it yielded, so WaitForSeconds and
            // similar yields do not delay it as they do in Unity.
            foreach (var c in coroutines.ToArray().Where(c => c.startFrame < frame)) Step(c);
            GUI.labels.Clear();
            // OnGUI runs once per frame here; Unity calls it several times a frame, for layout,
            // repaint and each input event.
            foreach (var b in list.Where(Live)) Call(b, "OnGUI");
            while (pendingDestroy.Count > 0)
            {
                var obj = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                if (obj is GameObject go) DestroyNow(go);
                else if (obj is Component c && !(c is Transform) && !c.destroyed) RemoveComponent(c);
            }
            Application.WriteScreenshots();
            if (pendingScene != null) LoadScene(pendingScene);
            Input.down = false;
        }

        /// Loads a scene at once: every root not kept across loads goes, then sceneLoaded is raised.
        public static void LoadScene(string name)
        {
            pendingScene = null;
            foreach (var root in roots.ToList().Where(r => !r.gameObject.dontDestroyOnLoad)) DestroyNow(root.gameObject);
            SceneManager.Loaded(name);
        }

        public static void Pause(bool paused)
        {
            foreach (var b in behaviours.ToArray().Where(Live)) Call(b, "OnApplicationPause", paused);
        }

        /// Calls a script's method found by name, private or inherited; like Unity, an exception is
        /// logged and the frame goes on.
        public static void Call(object target, string name, params object[] args)
        {
            var key = (target.GetType(), name, args.Length);
            if (!methods.TryGetValue(key, out var method))
            {
                for (var t = target.GetType(); t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                }
                methods[key] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine("Exception in " + target.GetType().Name + "." + name + ": " + e.InnerException);
            }
        }

        static bool Live(MonoBehaviour b) => !b.destroyed && b.gameObject.activeInHierarchy;

        internal static void Activated(GameObject go)
        {
            foreach (var g in Subtree(go.transform).Where(g => g.activeInHierarchy).ToList())
            {
                foreach (var c in g.components.ToList())
                {
                    if (c.destroyed) continue;
                    if (c.awoken) c.OnActivated();
                    else Wake(c);
                }
            }
        }

        internal static void Wake(Component c)
        {
            c.awoken = true;
            c.OnActivated();
            if (!(c is MonoBehaviour b)) return;
            behaviours.Add(b);
            // No OnEnable or OnDisable is sent in this stub; Unity calls OnEnable right after
            // Awake and on each activation.
            Call(b, "Awake");
            Call(b, "OnApplicationPause", false);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine, startFrame = frame };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            bool more = false;
            // Only destruction ends a coroutine here; Unity also stops an object's coroutines when
            // the object is deactivated.
            if (!c.owner.destroyed)
            {
                try
                {
                    more = c.routine.MoveNext();
                }
                catch (Exception e)
                {
                    Console.WriteLine("Exception in coroutine of " + c.owner.GetType().Name + ": " + e);
                }
            }
            if (!more) coroutines.Remove(c);
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            go.transform.Siblings().Remove(go.transform);
            foreach (var g in Subtree(go.transform).ToList())
            {
                // No OnDestroy is sent here, unlike Unity.
                g.destroyed = true;
                foreach (var c in g.components.ToList()) RemoveComponent(c);
            }
        }

        static void RemoveComponent(Component c)
        {
            c.destroyed = true;
            if (!(c is Transform)) c.gameObject.components.Remove(c);
            if (c is MonoBehaviour b) behaviours.Remove(b);
        }
    }
}
