// Stand-in for UnityEngine.MonoBehaviour (plain: coroutines and Invoke run by the host's loop).
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // The coroutine is started, and its first step runs, even when the object is inactive.
            // Unity refuses to start it and logs an error.
            return Host.StartRoutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopAllCoroutines()
        {
            Host.StopRoutines(this);
        }

        public void Invoke(string methodName, float time)
        {
            Host.invokes.Add(new Host.Pending { owner = this, method = methodName, at = Time.time + time });
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
