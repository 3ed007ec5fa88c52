/*
 * Keeps one instance of T alive across scene loads. The first object to run Awake claims the
 * static slot and is marked DontDestroyOnLoad, and later copies are destroyed. Instance never
 * creates an object, so it stays null until such an Awake has run.
 */
using UnityEngine;

/// <summary>
/// Has Generic singleton information but with DontDestroyOnLoad and a more strict variable retrieval,
/// which will not create instantly a new singleton.
/// </summary>
public class DontDestroyOnLoadSingleton<T> : MonoBehaviour
    where T : MonoBehaviour
{
    #region MemberVariables
    protected static T instance;
    #endregion

    #region Properties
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
            // Falls back to the type name while no instance is set.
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
    #endregion

    #region MonobehaviourMethods
    protected virtual void Awake()
    {
        if (instance != null)
        {
            // Destruction is deferred to the end of the frame, so the log below can still read
            // this object.
            Destroy(gameObject);
            UnityEngine.Debug.Log($"Instance value overwritten at {DefaultName}. {instance.name} -> {GetComponent<T>().name}");
            return;
        }

        instance = GetComponent<T>();
        DontDestroyOnLoad(gameObject);

        if (instance == null)
        {
            UnityEngine.Debug.LogError($"Component {DefaultName} not found on Game Object {gameObject.name}.");
        }
    }
    #endregion
}
