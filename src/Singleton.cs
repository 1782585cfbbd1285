using System;

/// <summary>
/// Lazy singleton: the first read of Instance creates the object and runs Init once.
/// </summary>
public class Singleton<T>
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                // Stored before Init, so an Init that reaches Instance again gets this object.
                _instance = (T)Activator.CreateInstance(typeof(T), true);
                (_instance as Singleton<T>).Init();
            }
            return _instance;
        }
    }

    public virtual void Init()
    {
    }
}
