using UnityEngine;

/// <summary>
/// A singleton that survives scene loads; a second copy destroys itself before OnAwake.
/// </summary>
public class XCSingletonSeamless<T> : XCSingleton<T> where T : MonoBehaviour
{
    protected override void Awake()
    {
        if (s_instance != null && s_instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        base.Awake();
    }
}
