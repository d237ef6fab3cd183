using UnityEngine;
using Dallatix;

/// <summary>
/// One component instance per type T, reached through Instance (or instance; both give the same
/// object). The first access takes the object already in the scene, or, when there is none,
/// makes a new GameObject holding T. A made one is kept across scene loads; one found in a scene
/// lives and dies with that scene, and the next access after it is destroyed looks again.
/// Subclasses keep a protected constructor so that nothing creates them with new.
/// </summary>
public abstract class Singleton<T> : LogableMonoBahaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            // Unity's null rule: a destroyed instance compares equal to null, so it is replaced.
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();

                if (_instance == null)
                {
                    GameObject singletonObject = new GameObject(typeof(T).Name);
                    // AddComponent runs Awake at once; an Awake that reads Instance finds this
                    // component through FindObjectOfType above.
                    _instance = singletonObject.AddComponent<T>();
                    DontDestroyOnLoad(singletonObject);
                }
            }

            return _instance;
        }
    }

    public static T instance
    {
        get
        {
            return Instance;
        }
    }
}
