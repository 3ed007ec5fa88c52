/*
 * Registers the first T whose Awake runs as the static Instance and leaves it tied to its scene.
 * Later copies only log and stay alive without replacing it, and Instance is null until that first
 * Awake.
 */
using UnityEngine;

/// <summary>
/// Use this for singletons that are not present in more than one scene.
/// </summary>
public class ReferenceSingleton<T> : MonoBehaviour
    where T : MonoBehaviour
{
    protected static T instance;

    public static T Instance
    {
        get
        {
            return instance;
        }
    }

    public static string Name
    {
        get
        {
            return (Instance) ? Instance.name : DefaultName;
        }
    }

    private static string DefaultName
    {
        get
        {
            return typeof(T).ToString();
        }
    }

    protected virtual void Awake()
    {
        if (instance != null)
        {
            UnityEngine.Debug.Log($"Instance value overwritten at {DefaultName}. {instance.name} -> {GetComponent<T>().name}");
            return;
        }

        instance = GetComponent<T>();

        // Null when this object has no T component.
        if (instance == null)
        {
            UnityEngine.Debug.LogError($"Component {DefaultName} not found on Game Object {gameObject.name}.");
        }
    }
}
