// Stand-in for the Unity engine (UnityEngine): objects, components and messages. Only what src/ and
// the example call; the host (example/) drives it through UnityEngine.Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        internal bool destroyed;

        // Like Unity: a destroyed object compares equal to null and is false as a bool.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        /// <summary>
        /// Compares references only, so a destroyed object is not Equals to null here, unlike
        /// Unity, where it is.
        /// </summary>
        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns the bare name, whereas Unity's ToString appends the type in parentheses.
        /// </summary>
        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// Deep copy of a GameObject (or of a component's GameObject) with its children and
        /// components; references inside the copy point at the copy.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            Component comp = original as Component;
            GameObject source = comp != null ? comp.gameObject : (GameObject)(Object)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component> sources = new List<Component>();
            GameObject copy = CloneTree(source, map, sources);
            copy.transform.localPosition = source.transform.position;
            foreach (Component src in sources)
            {
                if (!(src is Transform))
                {
                    CopyFields(src, (Component)map[src], map);
                }
            }
            if (copy.activeInHierarchy && !Host.loading)
            {
                copy.ActivateTree(true);
            }
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<Component> sources)
        {
            GameObject copy = new GameObject(src.name, src.transform is RectTransform);
            copy.activeSelf = src.activeSelf;
            copy.tag = src.tag;
            copy.layer = src.layer;
            map[src] = copy;
            src.transform.CopyTo(copy.transform);
            map[src.transform] = copy.transform;
            sources.Add(src.transform);
            foreach (Component c in src.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component cc = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
                map[c] = cc;
                sources.Add(c);
            }
            foreach (Transform child in src.transform.children)
            {
                CloneTree(child.gameObject, map, sources).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        /// <summary>
        /// Copies every field of UnityEngine types but only the public fields of other types,
        /// skipping delegates; Unity also copies private fields marked SerializeField, which are
        /// not copied here.
        /// </summary>
        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((engine || f.IsPublic) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        f.SetValue(dst, Remap(f.GetValue(src), map));
                    }
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if ((object)o != null)
            {
                Object copy;
                return map.TryGetValue(o, out copy) ? copy : o;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array result = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++)
                {
                    result.SetValue(Remap(array.GetValue(i), map), i);
                }
                return result;
            }
            IList list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                IList result = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    result.Add(Remap(item, map));
                }
                return result;
            }
            return value;
        }
    }

    public class GameObject : Object
    {
        /// <summary>Every live object, in creation order.</summary>
        internal static readonly List<GameObject> all = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();
        public Transform transform;
        public bool activeSelf { get; internal set; }
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name, bool rect)
        {
            this.name = name;
            activeSelf = true;
            all.Add(this);
            Attach(rect ? new RectTransform() : new Transform());
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public IEnumerable<Component> Components
        {
            get { return components.ToArray(); }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = (T)Attach(new T());
            if (activeInHierarchy && !Host.loading)
            {
                c.OnActivated(true);
            }
            return c;
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is Transform)
            {
                transform = (Transform)c;
            }
            if (c is Behaviour)
            {
                Host.behaviours.Add((Behaviour)c);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in all)
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
            {
                return;
            }
            bool before = activeInHierarchy;
            activeSelf = value;
            if (before != activeInHierarchy && !Host.loading)
            {
                ActivateTree(value);
            }
        }

        /// <summary>Sends Awake/OnEnable or OnDisable down the tree, and stops coroutines of what goes inactive.</summary>
        internal void ActivateTree(bool active)
        {
            foreach (Component c in components.ToArray())
            {
                c.OnActivated(active);
                if (active != activeInHierarchy)
                {
                    return;
                }
            }
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    child.gameObject.ActivateTree(active);
                }
            }
        }

        /// <summary>
        /// Only flags the tree as destroyed: no OnDisable or OnDestroy is sent, whereas Unity sends
        /// them to the behaviours it destroys.
        /// </summary>
        internal void DestroyTree()
        {
            destroyed = true;
            all.Remove(this);
            foreach (Component c in components)
            {
                c.destroyed = true;
            }
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.DestroyTree();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual void OnActivated(bool active)
        {
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field, so setting it sends no OnEnable or OnDisable, unlike Unity, whose enabled
        /// property does.
        /// </summary>
        public bool enabled = true;
        internal bool awoken;
        internal bool started;
        internal bool enabledSent;

        internal override void OnActivated(bool active)
        {
            if (active)
            {
                if (!awoken)
                {
                    awoken = true;
                    Host.Send(this, "Awake");
                }
                if (gameObject.activeInHierarchy && enabled && !enabledSent)
                {
                    enabledSent = true;
                    Host.Send(this, "OnEnable");
                }
            }
            else if (enabledSent)
            {
                enabledSent = false;
                Host.StopCoroutines(this);
                Host.Send(this, "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, routine);
            Host.coroutines.Add(co);
            co.Step();
            return co;
        }

        public void Invoke(string methodName, float time)
        {
            Host.invokes.Add(new Host.Invocation { target = this, method = methodName, time = Time.time + time });
        }
    }

    public class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        float waitUntil;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Ready
        {
            get { return Time.time >= waitUntil; }
        }

        internal void Step()
        {
            try
            {
                if (!routine.MoveNext())
                {
                    done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                done = true;
                Debug.LogException(e);
                return;
            }
            // Only WaitForSeconds and WWW are honoured; a yielded Coroutine is not waited for,
            // whereas Unity resumes only once that coroutine finishes.
            WaitForSeconds wait = routine.Current as WaitForSeconds;
            if (wait != null)
            {
                waitUntil = Time.time + wait.seconds;
            }
            WWW www = routine.Current as WWW;
            if (www != null)
            {
                // The host's clock is simulated, so a frame waits for the reply.
                www.Wait();
            }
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
}
