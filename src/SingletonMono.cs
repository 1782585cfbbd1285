/*
 * Static Instance access for a component, set from its own GameObject in Awake. It is null before
 * any Awake runs, and the last instance to wake wins.
 */
using UnityEngine;

public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T _instance;

    public static T Instance
    {
        get
        {
            return _instance;
        }
    }

    protected virtual void Awake()
    {
        _instance = GetComponent<T>();
    }

    protected virtual void Start()
    {
    }
}
