// Stand-in for the Unity engine: GameObject, its components, activation and messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool registered;   // part of the running scene (false for prefab assets)
        internal bool dontDestroy;
        readonly Transform trans;
        /// <summary>
        /// A plain field that takes any int, unlike Unity, which gives an error for a layer outside
        /// 0 to 31.
        /// </summary>
        public int layer;
        string tagName = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { Register(); }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool detached)
        {
            this.name = name;
            trans = new Transform();
            trans.gameObjectRef = this;
            components.Add(trans);
        }

        public Transform transform { get { return trans; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is taken as a tag, and CompareTag only compares strings, unlike Unity, which
        /// rejects a tag that is not defined in the project.
        /// </summary>
        public string tag { get { return tagName; } set { tagName = value ?? "Untagged"; } }
        public bool CompareTag(string t) { return tagName == t; }
        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy
        {
            get
            {
                for (var t = trans; t != null; t = t.parent) if (!t.gameObject.activeSelfFlag) return false;
                return true;
            }
        }

        // Marks a whole tree as part of the scene; prefab assets stay unregistered.
        internal void Register()
        {
            if (Engine.buildingAsset) return;
            foreach (var go in trans.SelfAndDescendants().Select(t => t.gameObject))
            {
                if (go.registered) continue;
                go.registered = true;
                foreach (var c in go.components) Engine.Track(c);
            }
            if (trans.parent == null) Engine.AddRoot(this);
        }

        // Awake/OnEnable for every active component of the tree, as after Instantiate or SetActive(true).
        internal void Activate()
        {
            if (!registered || !activeInHierarchy) return;
            foreach (var t in trans.SelfAndDescendants().ToList())
            {
                var go = t.gameObject;
                if (!go.activeInHierarchy || go.destroyed) continue;
                foreach (var c in go.components.ToList())
                    if (c is Behaviour b) b.Wake();
            }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfFlag) return;
            if (value) { activeSelfFlag = true; Activate(); return; }
            var leaving = registered && activeInHierarchy
                ? trans.SelfAndDescendants().Where(t => t.gameObject.activeInHierarchy).ToList() : new List<Transform>();
            activeSelfFlag = false;
            foreach (var t in leaving)
                foreach (var c in t.gameObject.components.ToList())
                    if (c is Behaviour b) b.Sleep();
        }

        internal Component AttachNew(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectRef = this;
            components.Add(c);
            return c;
        }

        public Component AddComponent(Type type)
        {
            var c = AttachNew(type);
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (rt != null && GetComponent(rt) == null) AddComponent(rt);
            if (registered)
            {
                Engine.Track(c);
                if (activeInHierarchy && c is Behaviour b) b.Wake();
            }
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }
        public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public Component GetComponentInChildren(Type type) { return GetComponentsInChildren<Component>(false).FirstOrDefault(type.IsInstanceOfType); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(trans, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            var go = t.gameObject;
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go.components) if (!c.destroyed && c is T x) list.Add(x);
            foreach (Transform child in t) Collect(child, includeInactive, list);
        }
        public T GetComponentInParent<T>()
        {
            for (var t = trans; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent<T>();
                if (c != null && !(c is Object o && !o)) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            for (var t = trans; t != null; t = t.parent) any |= t.gameObject.Deliver(methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        internal bool Deliver(string methodName, object value)
        {
            if (!activeInHierarchy) return false;
            bool any = false;
            foreach (var c in components.ToList())
            {
                if (c.destroyed || !(c is MonoBehaviour)) continue;
                any |= Engine.CallMessage(c, methodName, value);
            }
            return any;
        }

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var r in Engine.Roots())
                    if (r.name == parts[0] && r.activeInHierarchy)
                    {
                        var t = r.transform.Find(parts[1]);
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            foreach (var r in Engine.Roots())
                foreach (var t in r.transform.SelfAndDescendants())
                    if (t.name == name && t.gameObject.activeInHierarchy) return t.gameObject;
            return null;
        }
    }
}
