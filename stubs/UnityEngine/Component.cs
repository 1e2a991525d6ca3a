// Stand-in for Unity's UnityEngine.Component and Behaviour (no Unity here): parts attached to a GameObject.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectRef;
        // lifecycle state kept by the Engine loop
        internal bool awoken, live, started;

        public GameObject gameObject { get { return gameObjectRef; } }
        public Transform transform { get { return gameObjectRef?.transform; } }

        public override string name
        {
            get { return gameObjectRef != null ? gameObjectRef.name : base.name; }
            set { if (gameObjectRef != null) gameObjectRef.name = value; else base.name = value; }
        }

        public T GetComponent<T>() { return gameObjectRef.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObjectRef.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObjectRef.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObjectRef.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObjectRef.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type t, bool includeInactive = false) { return gameObjectRef.GetComponentInChildren(t, includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObjectRef.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectRef.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObjectRef.GetComponentInParent<T>(false); }
        public T GetComponentInParent<T>(bool includeInactive) { return gameObjectRef.GetComponentInParent<T>(includeInactive); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return gameObjectRef.GetComponentsInParent<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                Engine.Refresh(this);
            }
        }

        public bool isActiveAndEnabled { get { return !destroyed && enabledFlag && gameObjectRef != null && gameObjectRef.activeInHierarchy; } }
    }
}
