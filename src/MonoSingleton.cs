/*
 * Gives each subclass T one shared instance: Instance returns the cached one, otherwise finds an
 * existing T in the scene, otherwise creates a new GameObject holding T and calls Init on it.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(T)) as T;
                if (_instance == null)
                {
                    _instance = new GameObject("Singleton of " + typeof(T), typeof(T)).GetComponent<T>();
                    _instance.Init();
                }
            }
            return _instance;
        }
    }

    void Awake()
    {
        // Only the first T to wake is kept; later ones leave the cached instance unchanged.
        if (_instance == null)
            _instance = this as T;
    }

    public virtual void Init() { }

    private void OnApplicationQuit()
    {
        // Cleared on quit so the cache holds no reference afterward.
        _instance = null;
    }
}
