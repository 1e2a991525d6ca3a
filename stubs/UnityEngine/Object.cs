// Stand-in for Unity's UnityEngine.Object (no Unity here): null semantics, Instantiate (tree clone), Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextInstanceId;
        readonly int instanceId = --nextInstanceId;
        string objectName = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value ?? ""; }
        }

        public int GetInstanceID() { return instanceId; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object other) { return other is Object o ? this == o : (other == null && IsNull(this)); }
        public override int GetHashCode() { return instanceId; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        // ---- Instantiate ----
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Clone(original, parent, worldPositionStays, null, null);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, null, false, position, rotation);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, false, position, rotation);
        }

        static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original is GameObject g ? g : (original as Component)?.gameObject;
            if (source == null)
            {
                var map0 = new Dictionary<Object, Object>();
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, map0, typeof(Object));
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(source, map, pairs);
            root.name = source.name + "(Clone)";
            foreach (var pair in pairs)
            {
                if (pair.Key is Transform t) { ((Transform)pair.Value).CopyLocalValues(t); continue; }
                CopyFields(pair.Key, pair.Value, map, typeof(MonoBehaviour));
                if (pair.Key is Behaviour b) ((Behaviour)pair.Value).enabledFlag = b.enabledFlag;
            }
            Transform rt = root.transform;
            if (parent != null) rt.SetParent(parent, worldPositionStays);
            if (position.HasValue) rt.position = position.Value;
            if (rotation.HasValue) rt.rotation = rotation.Value;
            Engine.RefreshTree(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var clone = new GameObject(source.name);
            clone.activeSelfFlag = source.activeSelf;
            map[source] = clone;
            foreach (var c in source.components)
            {
                if (c.destroyed) continue;
                Component cc = c is Transform ? clone.transform : clone.AddComponentSilently(c.GetType());
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            foreach (Transform child in source.transform.children.ToArray())
            {
                if (child.destroyed) continue;
                GameObject cg = CloneTree(child.gameObject, map, pairs);
                cg.transform.SetParentRaw(clone.transform);
            }
            return clone;
        }

        // Copies the fields declared below `stopAt` into the freshly constructed clone, as Unity copies serialized data:
        // the project's public and [SerializeField] fields, and every field of the stand-in library types (their
        // private fields stand for Unity's serialized state). Object references into the cloned tree are remapped,
        // lists and [Serializable] classes are copied; dictionaries, delegates and events keep the clone's own values.
        static void CopyFields(object from, object to, Dictionary<Object, Object> map, Type stopAt)
        {
            for (Type t = from.GetType(); t != null && t != stopAt && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)) break;
                bool projectType = t.Namespace == null || t.Namespace.StartsWith("TorriVik");
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (projectType && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    object v = f.GetValue(from);
                    bool keep;
                    object nv = CloneValue(v, f.FieldType, map, out keep);
                    if (!keep) f.SetValue(to, nv);
                }
            }
        }

        static bool IsEventType(Type t)
        {
            for (; t != null; t = t.BaseType) if (t.Namespace == "UnityEngine.Events") return true;
            return false;
        }

        static object CloneValue(object v, Type declared, Dictionary<Object, Object> map, out bool keepFresh)
        {
            keepFresh = false;
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (v is Delegate || IsEventType(t)) { keepFresh = true; return null; }
            // Unity's serializer holds no null element of a [Serializable] class: the copy has a new one in its place.
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CloneValue(arr.GetValue(i) ?? NewSerialized(t.GetElementType()), t.GetElementType(), map, out _), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)v) list.Add(CloneValue(item ?? NewSerialized(t.GetGenericArguments()[0]), t.GetGenericArguments()[0], map, out _));
                return list;
            }
            if (t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy;
                try { copy = Activator.CreateInstance(t, true); }
                catch (MissingMethodException) { copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
                CopyFields(v, copy, map, typeof(object));
                return copy;
            }
            keepFresh = true;
            return null;
        }

        // A new object of a [Serializable] class of the project, as Unity's serializer makes one; null for any other type.
        internal static object NewSerialized(Type t)
        {
            if (!t.IsClass || t.IsAbstract || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == typeof(object).Assembly
                || !t.IsDefined(typeof(SerializableAttribute), false) || t.GetConstructor(Type.EmptyTypes) == null) return null;
            return Activator.CreateInstance(t);
        }

        // ---- Destroy ----
        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsNull(obj)) return;
            Engine.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }

        /// <summary>
        /// Empty body: the object is not kept apart from the others, unlike Unity, where it
        /// survives the loading of a new scene.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        // ---- Find ----
        public static T FindObjectOfType<T>() where T : Object { return FindObjectOfType<T>(false); }
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object
        {
            foreach (var o in FindAll(typeof(T), includeInactive)) return (T)o;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType<T>(false); }
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            var list = new List<T>();
            foreach (var o in FindAll(typeof(T), includeInactive)) list.Add((T)o);
            return list.ToArray();
        }

        static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            foreach (var go in Engine.AllObjects())
            {
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) { yield return go; continue; }
                foreach (var c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }
    }
}
