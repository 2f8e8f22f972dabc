// Stand-in for the Unity engine: Object with Unity's fake null, Instantiate, Destroy, DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal readonly int id = ++nextId;
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value ?? ""; } }


        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return id; }
        /// <summary>
        /// Unity puts the full type name in the brackets, as in "Cube (UnityEngine.GameObject)".
        /// This stub puts only the short name, as in "Cube (GameObject)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static Object Instantiate(Object original) { return Clone(original, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, true, position, rotation); }
        public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, true, position, rotation); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent); }

        static Object Clone(Object original, Transform parent, bool posed = false, Vector3 position = default(Vector3), Quaternion rotation = default(Quaternion))
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original is Component c ? c.gameObject : original as GameObject;
            // An original that is neither a GameObject nor a Component is returned as the same
            // instance. Unity's Instantiate makes a new copy of such an object, for example a
            // ScriptableObject.
            if (srcGo == null) return original;
            var map = new Dictionary<object, object>();
            GameObject copy = Cloner.CopyTree(srcGo, map);
            copy.name = srcGo.name + "(Clone)";
            if (parent != null) copy.transform.SetParent(parent, false);
            if (posed) { copy.transform.position = position; copy.transform.rotation = rotation; }
            copy.Register();
            copy.Activate();
            return original is Component ? (Object)map[original] : copy;
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }

    }

    // Deep copy of a GameObject tree as Unity's serializer does it: public and [SerializeField] fields,
    // references into the copied tree re-pointed at the copy.
    static class Cloner
    {
        internal static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CopyObjects(src, map, pairs);
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            return root;
        }

        static GameObject CopyObjects(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name, true);
            go.activeSelfFlag = src.activeSelfFlag;
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            map[src.transform] = go.transform;
            var t = go.transform;
            t.localPositionRaw = src.transform.localPositionRaw;
            t.localRotationRaw = src.transform.localRotationRaw;
            t.localScaleRaw = src.transform.localScaleRaw;
            foreach (var comp in src.components)
            {
                if (comp is Transform) continue;
                var nc = go.AttachNew(comp.GetType());
                map[comp] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(comp, nc));
            }
            foreach (Transform child in src.transform)
            {
                var cc = CopyObjects(child.gameObject, map, pairs);
                cc.transform.SetParentRaw(t);
            }
            return go;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    yield return f;
                }
            }
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(from.GetType()))
            {
                var v = CopyValue(f.GetValue(from), map);
                if (v != Skip) f.SetValue(to, v);
            }
        }

        static readonly object Skip = new object();

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object uo)
            {
                object mapped;
                return map.TryGetValue(uo, out mapped) ? mapped : v;
            }
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || v is string || type.IsValueType) return v;
            if (type.IsArray)
            {
                var a = (Array)v;
                var na = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(type);
                foreach (var e in (IList)v) l.Add(CopyValue(e, map));
                return l;
            }
            if (type.GetCustomAttribute<SerializableAttribute>() != null)
            {
                object mapped;
                // Two fields that share one serializable object get one shared copy through the
                // map. Unity's serializer stores such objects by value, so after Instantiate each
                // field holds its own separate copy.
                if (map.TryGetValue(v, out mapped)) return mapped;
                var n = Activator.CreateInstance(type, true);
                map[v] = n;
                CopyFields(v, n, map);
                return n;
            }
            return Skip;
        }
    }
}
