using UnityEngine;

/// <summary>
/// MonoBehaviour singleton: Instance is the first T in the scene, or a new GameObject named after T
/// carrying one. Subclasses do their setup in Init(), which their owner calls.
/// </summary>
public class MonoSingletonBase<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            // A destroyed instance compares equal to null, so a scene change finds or makes a new one.
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return instance;
        }
    }

    public virtual void Init()
    {
    }
}
