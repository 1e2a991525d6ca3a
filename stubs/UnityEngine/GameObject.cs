// Stand-in for Unity's UnityEngine.GameObject (no Unity here): an in-memory object tree with components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        readonly Transform ownTransform;


        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Every object carries a RectTransform, so UI code finds one wherever it looks.
            ownTransform = new RectTransform();
            ownTransform.gameObjectRef = this;
            this.components.Add(ownTransform);
            Engine.Register(this);
            if (components != null) foreach (var t in components) AddComponent(t);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return ownTransform; } }

        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = ownTransform; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfFlag) return false;
                return true;
            }
        }

        [Obsolete("use activeSelf / activeInHierarchy")]
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            // This stub returns silently for a destroyed object. Unity throws a
            // MissingReferenceException when SetActive is called on a destroyed GameObject.
            if (activeSelfFlag == value || destroyed) return;
            activeSelfFlag = value;
            Engine.RefreshTree(this);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            Component c = AddComponentSilently(componentType);
            Engine.Refresh(c);
            return c;
        }

        internal Component AddComponentSilently(Type componentType)
        {
            if (componentType.IsAssignableFrom(ownTransform.GetType())) return ownTransform;
            if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
                throw new ArgumentException("AddComponent: " + componentType + " is not a concrete component type");
            foreach (var attr in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                var req = (RequireComponent)attr;
                foreach (var rt in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (rt != null && GetComponent(rt) == null && !rt.IsAbstract) AddComponentSilently(rt);
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            FillSerializedClasses(c, 3);
            c.gameObjectRef = this;
            components.Add(c);
            if (c is MonoBehaviour mb) Engine.RegisterBehaviour(mb);
            return c;
        }

        // As Unity's serializer does, a serialized field of a [Serializable] class type is never null on a new component.
        static void FillSerializedClasses(object target, int depth)
        {
            // This stub fills nested serializable classes only three levels deep. Unity's
            // serializer goes up to ten levels.
            if (depth == 0) return;
            for (Type t = target.GetType(); t != null && t.Assembly == typeof(GameObject).Assembly && !(t.Namespace ?? "").StartsWith("UnityEngine", StringComparison.Ordinal) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if (f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) || f.GetValue(target) != null) continue;
                    if (!ft.IsClass || ft.IsAbstract || ft == typeof(string) || typeof(Object).IsAssignableFrom(ft) || !ft.IsDefined(typeof(SerializableAttribute), false) || ft.GetConstructor(Type.EmptyTypes) == null) continue;
                    object value = Activator.CreateInstance(ft);
                    f.SetValue(target, value);
                    FillSerializedClasses(value, depth - 1);
                }
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components) if (!c.destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }
        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            var list = new List<Component>();
            Collect(type, includeInactive, list, true);
            return list.Count > 0 ? list[0] : null;
        }
        /// <summary>
        /// Unity's GameObject also has a GetComponentsInChildren&lt;T&gt;() overload with no
        /// arguments. Here only this overload exists on GameObject, so callers must pass
        /// includeInactive, unlike Component's wrapper, which has both.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<Component>();
            Collect(typeof(T), includeInactive, list, false);
            var result = new T[list.Count];
            for (int i = 0; i < result.Length; i++) result[i] = (T)(object)list[i];
            return result;
        }

        // As Unity does, the object asked is searched whether or not it is active; below it, inactive children are left out
        // unless includeInactive.
        void Collect(Type type, bool includeInactive, List<Component> into, bool firstOnly)
        {
            if (destroyed) return;
            foreach (var c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) { into.Add(c); if (firstOnly) return; }
            foreach (var child in ownTransform.children.ToArray())
            {
                if (!includeInactive && !child.gameObject.activeSelf) continue;
                child.gameObject.Collect(type, includeInactive, into, firstOnly);
                if (firstOnly && into.Count > 0) return;
            }
        }

        public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }
        public T GetComponentInParent<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInParent(typeof(T), includeInactive);
        }
        public Component GetComponentInParent(Type type, bool includeInactive = false)
        {
            for (Transform t = ownTransform; t != null; t = t.parent)
            {
                GameObject go = t.gameObject;
                if (!includeInactive && !go.activeInHierarchy) continue;
                Component c = go.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (Transform t = ownTransform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

        // ---- find ----
    }
}
