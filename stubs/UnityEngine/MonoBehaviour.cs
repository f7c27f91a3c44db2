// Stand-in for UnityEngine (Unity engine): MonoBehaviour (coroutines, Invoke).
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            if (go == null || go.isAsset || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Scheduler.Start(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Scheduler.Stop(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this) Scheduler.Stop(routine);
        }

        public void StopAllCoroutines()
        {
            Scheduler.StopAll(this);
        }

        /// <summary>Calls the named method after <paramref name="time"/> seconds of game time.</summary>
        public void Invoke(string methodName, float time)
        {
            Coroutine c = StartCoroutine(Scheduler.Delayed(this, methodName, time));
            if (c != null) c.invokeName = methodName;
        }

        public void CancelInvoke()
        {
            Scheduler.CancelInvokes(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            Scheduler.CancelInvokes(this, methodName);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }
}
