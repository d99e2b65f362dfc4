using UnityEngine;

/// <summary>
/// One live T per run, found or created on first read of Instance and kept across scene loads.
/// Declares no Unity messages, so subclasses keep their own Awake/Update/OnApplicationQuit.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    private static T _instance;

    /// <summary>
    /// True once the application is quitting; Instance then creates nothing, so OnDestroy code run
    /// during shutdown cannot bring a singleton back.
    /// </summary>
    public static bool applicationIsQuitting
    {
        get { return SingletonQuitWatch.quitting; }
    }

    public static T Instance
    {
        get
        {
            if (_instance != null)
                return _instance;
            // The first read of any singleton starts watching for the quit.
            if (applicationIsQuitting)
                return null;

            _instance = Object.FindObjectOfType<T>();
            if (_instance == null)
            {
                // Built inactive so the instance is stored before its Awake runs on activation.
                GameObject go = new GameObject(typeof(T).Name);
                go.SetActive(false);
                _instance = go.AddComponent<T>();
                DontDestroyOnLoad(go);
                go.SetActive(true);
            }
            else
            {
                DontDestroyOnLoad(_instance.transform.root.gameObject);
            }
            return _instance;
        }
    }
}

/// <summary>
/// Shared by every Singleton type: set by Application.quitting.
/// </summary>
static class SingletonQuitWatch
{
    public static bool quitting;

    static SingletonQuitWatch()
    {
        Application.quitting += () => quitting = true;
    }
}
