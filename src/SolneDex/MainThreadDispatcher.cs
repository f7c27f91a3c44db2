using System.Collections;
using UnityEngine;

namespace SolneDex
{
    /// <summary>
    /// Runs coroutines for code that is not a MonoBehaviour, on a host object created on first
    /// use and kept across scene loads.
    /// </summary>
    public class MainThreadDispatcher : MonoBehaviour
    {
        private static MainThreadDispatcher _host;

        public static new Coroutine StartCoroutine(IEnumerator routine)
        {
            if (_host == null)
            {
                var go = new GameObject("MainThreadDispatcher");
                DontDestroyOnLoad(go);
                _host = go.AddComponent<MainThreadDispatcher>();
            }
            return ((MonoBehaviour)_host).StartCoroutine(routine);
        }
    }
}
