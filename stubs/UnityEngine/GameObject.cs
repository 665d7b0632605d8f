// Stand-in for UnityEngine.GameObject: name, tag, layer, activity, components, lookups.
// A lookup by name or path that finds nothing creates an empty object there (the scenes are not written),
// and GetComponent of an engine component the object lacks adds one.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each object owns a component list whose first entry is its own transform, and registers
    /// itself and each attached component with EngineHost. Activation changes reach MonoBehaviours
    /// by comparing each descendant's activeInHierarchy before and after the change and calling
    /// Activate or Deactivate where it flipped. DestroyNow tears down children first, then detaches
    /// and unregisters the object.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;
        internal bool keptOnLoad;
        internal bool isAsset;
        public string tag = "Untagged";
        public int layer;
        private readonly Transform ownTransform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            // Every object gets a RectTransform here, where Unity gives a plain Transform to
            // objects that are not UI elements.
            ownTransform = new RectTransform();
            ownTransform.Attach(this);
            components.Add(ownTransform);
            EngineHost.Register(this);
        }

        public Transform transform
        {
            get { return ownTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !active)
                {
                    return false;
                }
                Transform p = ownTransform.parent;
                return p == null ? !isAsset : p.gameObject.activeInHierarchy;
            }
        }

        public bool CompareTag(string t)
        {
            return tag == t;
        }

        public void SetActive(bool value)
        {
            if (value == active || destroyed)
            {
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            ownTransform.CollectTree(tree);
            List<bool> before = new List<bool>();
            foreach (GameObject g in tree)
            {
                before.Add(g.activeInHierarchy);
            }
            active = value;
            for (int i = 0; i < tree.Count; i++)
            {
                bool now = tree[i].activeInHierarchy;
                if (now && !before[i])
                {
                    tree[i].OnBecameActive();
                }
                else if (!now && before[i])
                {
                    tree[i].OnBecameInactive();
                }
            }
        }

        internal void SetActiveSilently(bool value)
        {
            active = value;
        }

        private void OnBecameActive()
        {
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    mb.Activate();
                }
            }
        }

        private void OnBecameInactive()
        {
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    mb.Deactivate();
                }
            }
        }

        internal void ActivateTree()
        {
            if (EngineHost.Deferring)
            {
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            ownTransform.CollectTree(tree);
            foreach (GameObject g in tree)
            {
                if (g.activeInHierarchy)
                {
                    g.OnBecameActive();
                }
            }
        }

        internal void AttachSilently(Component c)
        {
            c.Attach(this);
            components.Add(c);
            EngineHost.Register(c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            AttachSilently(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && activeInHierarchy && !EngineHost.Deferring)
            {
                mb.Activate();
            }
            return c;
        }

        internal void RemoveComponent(Component c)
        {
            if (c is Transform)
            {
                return;
            }
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                mb.Teardown();
            }
            components.Remove(c);
            c.destroyed = true;
        }

        internal static bool IsEngineComponent(Type type)
        {
            return type.Assembly == typeof(Object).Assembly && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    return c;
                }
            }
            // Unity returns null for a missing component; this stub instead adds a concrete engine
            // component of the asked type, unless the object is destroyed, so such lookups don't
            // come back null.
            if (IsEngineComponent(type) && !destroyed)
            {
                return AddComponent(type);
            }
            return null;
        }

        public Component GetComponent(string typeName)
        {
            foreach (Component c in components)
            {
                if (c.GetType().Name == typeName && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T && !c.destroyed)
                {
                    found.Add((T)(object)c);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            if (all.Length > 0)
            {
                return all[0];
            }
            // When no child has one, an engine component type falls back to GetComponent, which
            // adds it to this object; Unity returns null here.
            return IsEngineComponent(typeof(T)) ? GetComponent<T>() : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<GameObject> tree = new List<GameObject>();
            ownTransform.CollectTree(tree);
            List<T> found = new List<T>();
            foreach (GameObject g in tree)
            {
                if (includeInactive || g.activeInHierarchy)
                {
                    found.AddRange(g.GetComponents<T>());
                }
            }
            return found.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = ownTransform; t != null; t = t.parent)
            {
                T[] found = t.gameObject.GetComponents<T>();
                if (found.Length > 0)
                {
                    return found[0];
                }
            }
            return default(T);
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null);
        }

        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed)
                {
                    EngineHost.CallMethod(mb, methodName, value);
                }
            }
        }

        public static GameObject Find(string name)
        {
            string path = name.TrimStart('/');
            string[] parts = path.Split('/');
            foreach (GameObject g in EngineHost.SceneObjects())
            {
                if (g.name != parts[0] || !g.activeInHierarchy)
                {
                    continue;
                }
                if (parts.Length == 1)
                {
                    return g;
                }
                if (g.transform.parent == null || name.StartsWith("/"))
                {
                    Transform found = g.transform.FindExisting(path.Substring(parts[0].Length + 1));
                    if (found != null && found.gameObject.activeInHierarchy)
                    {
                        return found.gameObject;
                    }
                }
            }
            if (EngineHost.LayoutNames.Contains(name))
            {
                return null;
            }
            // Where Unity's Find returns null for a name it can't find, this stub creates a new
            // root object with that name, except for names in LayoutNames; a path goes on through
            // the transform lookup under the root found or created for its first segment.
            if (parts.Length == 1)
            {
                return new GameObject(name);
            }
            GameObject root = Find(parts[0]);
            return root.transform.Find(path.Substring(parts[0].Length + 1)).gameObject;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject g in EngineHost.SceneObjects())
            {
                if (g.tag == tag && g.activeInHierarchy)
                {
                    found.Add(g);
                }
            }
            return found.ToArray();
        }

        internal void DestroyNow()
        {
            if (destroyed)
            {
                return;
            }
            for (int i = ownTransform.childCount - 1; i >= 0; i--)
            {
                ownTransform.GetChild(i).gameObject.DestroyNow();
            }
            bool wasActive = activeInHierarchy;
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    if (wasActive)
                    {
                        mb.Deactivate();
                    }
                    mb.Teardown();
                }
            }
            ownTransform.SetParent(null, false);
            foreach (Component c in components)
            {
                c.destroyed = true;
            }
            destroyed = true;
            EngineHost.Unregister(this);
        }
    }
}
