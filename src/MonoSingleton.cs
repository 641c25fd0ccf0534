using UnityEngine;

/// <summary>
/// A behaviour of which one instance serves the whole game: the first Instance finds the one in
/// the scene, or creates an object of its own that carries it.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    T created = new GameObject(typeof(T).Name).AddComponent<T>();
                    if (instance == null)
                    {
                        instance = created;
                    }
                }
            }
            return instance;
        }
    }

    public virtual void Awake()
    {
        if (instance == null)
        {
            instance = this as T;
        }
    }
}
