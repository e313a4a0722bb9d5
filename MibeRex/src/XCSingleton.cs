using UnityEngine;

/// <summary>
/// Scene-scoped singleton: the first access finds the component in the scene or creates it on a
/// new GameObject. Awake sets the instance and then calls OnAwake.
/// </summary>
public class XCSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T s_instance;

    public static T instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = FindObjectOfType<T>();
                if (s_instance == null)
                {
                    // AddComponent runs Awake at once, which sets s_instance.
                    T created = new GameObject(typeof(T).Name).AddComponent<T>();
                    if (s_instance == null)
                        s_instance = created;
                }
            }
            return s_instance;
        }
    }

    protected virtual void Awake()
    {
        s_instance = this as T;
        OnAwake();
    }

    public virtual void OnAwake()
    {
    }

    public virtual void WillBeDestroyed()
    {
    }

    protected virtual void OnDestroy()
    {
        if (s_instance != this)
            return;
        WillBeDestroyed();
        s_instance = null;
    }
}
