// Stand-in for Stan's Assets (Android Native): SA_Singleton, a component that exists once and survives scene loads.
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T _instance;

    static SA_Singleton()
    {
        StandIn.ResetHook += () => _instance = null;
    }

    /// <summary>The live T (one the host added, if any); otherwise a new GameObject named after T.</summary>
    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }
            if (_instance == null)
            {
                var go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<T>();
            }
            return _instance;
        }
    }

    public static T instance
    {
        get { return Instance; }
    }
}
