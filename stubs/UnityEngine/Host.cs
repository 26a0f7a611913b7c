// Not a Unity type: the host's handle on this stand-in engine. It plays the frame loop (Start,
// FixedUpdate and physics, Update, coroutines, Invoke), loads scenes through a builder that the
// host gives, and sends messages by reflection as Unity does.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static bool loading;
        internal static string pendingScene;
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>Builds a scene's objects by name; set by the host.</summary>
        public static Action<string> SceneBuilder;
        /// <summary>Runs once a loaded scene's objects are awake; set by the host.</summary>
        public static Action SceneLoaded;
        public static string CurrentScene;

        /// <summary>Every live object, in creation order.</summary>
        public static IEnumerable<GameObject> Objects
        {
            get { return GameObject.all.ToArray(); }
        }

        internal class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float time;
        }

        /// <summary>Drops every object and builds the named scene, then sends Awake and OnEnable.</summary>
        public static void LoadScene(string name)
        {
            pendingScene = null;
            foreach (GameObject go in GameObject.all.ToArray())
            {
                go.DestroyTree();
            }
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            CurrentScene = name;
            loading = true;
            try
            {
                SceneBuilder(name);
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (go.transform.parent == null && go.activeSelf)
                {
                    go.ActivateTree(true);
                }
            }
            if (SceneLoaded != null)
            {
                SceneLoaded();
            }
        }

        /// <summary>One frame of Time.deltaTime.</summary>
        public static void Frame()
        {
            Time.time += Time.deltaTime;
            Input.BeginFrame();
            Behaviour[] all = behaviours.ToArray();
            // A coroutine started during this frame takes its next step in the next one.
            Coroutine[] running = coroutines.ToArray();
            foreach (Behaviour b in all)
            {
                if (Live(b) && !b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (Behaviour b in all)
            {
                if (Live(b))
                {
                    Send(b, "FixedUpdate");
                }
            }
            foreach (GameObject go in GameObject.all.ToArray())
            {
                Rigidbody2D body = go.GetComponent<Rigidbody2D>();
                if (body != null && go.activeInHierarchy)
                {
                    body.Step(Time.deltaTime);
                }
            }
            foreach (Behaviour b in all)
            {
                if (Live(b) && b.started)
                {
                    Send(b, "Update");
                }
            }
            foreach (Coroutine co in running)
            {
                if (!co.done && co.Ready && co.owner.gameObject.activeInHierarchy && !co.owner.destroyed)
                {
                    co.Step();
                }
            }
            coroutines.RemoveAll(co => co.done || co.owner.destroyed);
            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.time <= Time.time)
                {
                    invokes.Remove(inv);
                    if (!inv.target.destroyed)
                    {
                        Call(inv.target, inv.method);
                    }
                }
            }
            AfterFrame();
        }

        /// <summary>A scene asked for during the frame (or a click) is loaded at its end.</summary>
        public static void AfterFrame()
        {
            if (pendingScene != null)
            {
                LoadScene(pendingScene);
            }
        }

        static bool Live(Behaviour b)
        {
            return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        internal static void StopCoroutines(Behaviour owner)
        {
            foreach (Coroutine co in coroutines)
            {
                if (ReferenceEquals(co.owner, owner))
                {
                    co.done = true;
                }
            }
        }

        /// <summary>Calls a message if the script has it; an exception is logged and the frame goes on.</summary>
        internal static void Send(Behaviour target, string message)
        {
            if (target is MonoBehaviour)
            {
                Call(target, message);
            }
        }

        static void Call(Behaviour target, string name)
        {
            Type type = target.GetType();
            string key = type.FullName + "." + name;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = type; m == null && t != null; t = t.BaseType)
                {
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[key] = m;
            }
            if (m == null)
            {
                return;
            }
            try
            {
                m.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }
}
