/// <summary>
/// Plain (non-MonoBehaviour) singleton: the instance is created on first access.
/// Reached both as SingletonBase&lt;X&gt;.Instance and X.Instance.
/// </summary>
public class SingletonBase<T> where T : class, new()
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new T();
            }
            return instance;
        }
    }
}
