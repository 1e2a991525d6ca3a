// Stand-in for Unity's UnityEngine.MonoBehaviour (no Unity here): coroutines and invokes run by the Engine loop.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            return Engine.StartRoutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName, value != null ? 1 : -1, true);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = m.GetParameters().Length == 1 ? new[] { value } : null;
            IEnumerator routine;
            try { routine = (IEnumerator)m.Invoke(this, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
            return Engine.StartRoutine(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine) { Engine.StopRoutines(this, c => c.root == routine); }
        public void StopCoroutine(Coroutine routine) { Engine.StopRoutines(this, c => ReferenceEquals(c, routine)); }
        public void StopCoroutine(string methodName) { Engine.StopRoutines(this, c => c.methodName == methodName); }
        public void StopAllCoroutines() { Engine.StopRoutines(this, c => true); }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke(string methodName) { Engine.CancelInvokes(this, methodName); }

        public static void print(object message) { Debug.Log(message); }
    }
}
