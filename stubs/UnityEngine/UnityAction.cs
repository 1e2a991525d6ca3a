// Stand-in for Unity's UnityEngine.Events delegates (no Unity here); the UnityEvent classes live in stubs/UnityEngine/UI.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
}
