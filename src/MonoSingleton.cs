using UnityEngine;

/// <summary>
/// Base for scene singletons. Instance is found on first use and cached; a destroyed instance
/// counts as absent, so the next use searches again. Nothing is created when none exists.
/// </summary>
/// <remarks>
/// Subclasses declare their own Awake, so registration does not rely on one here.
/// </remarks>
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    /// <summary>
    /// The live instance, a subclass of T included, or null when the scene holds none.
    /// </summary>
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            return instance;
        }
    }

    /// <summary>
    /// True while a live instance is cached; never searches, so it is safe during teardown.
    /// </summary>
    public static bool IsInitialized => instance != null;

    /// <summary>
    /// Keeps the first instance across scene loads. A later duplicate destroys its own
    /// GameObject and returns true, so its caller can stop initializing.
    /// </summary>
    protected bool DontDestroyOnLoadAndStopIfMeReturnTrue()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return true;
        }

        instance = this as T;
        DontDestroyOnLoad(gameObject);
        return false;
    }
}
