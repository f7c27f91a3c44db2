using UnityEngine;

/// <summary>
/// Finds the live component of type T and caches it. A destroyed cached component is looked up
/// again; Instance is null when none exists.
/// </summary>
public static class SingletonMonoBehavior<T> where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = UnityEngine.Object.FindObjectOfType<T>();
            }
            return _instance;
        }
    }
}
