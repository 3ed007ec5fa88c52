using UnityEngine;

/// <summary>
/// Has Generic singleton information in the cases where automatic creation of Singleton is time effecient or
/// if it will be destroyed when Awake is called (Destroy(gameObject)).
/// </summary>
public class AutomatedSingleton<T> : MonoBehaviour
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
            if (instance == null)
            {
                // Looks for an existing T in loaded scenes first. If none is found, a new
                // GameObject named after the type is created.
                instance = FindObjectOfType<T>();

                if (instance == null)
                {
                    // AddComponent runs Awake on the new active object, and Awake stores it in
                    // instance.
                    return new GameObject(DefaultName).AddComponent<T>();
                }
            }

            return instance;
        }
    }

    public static string Name
    {
        get
        {
            // Name goes through Instance, so reading it can create the object.
            return (Instance) ? Instance.name : DefaultName;
        }
    }

    public static string DefaultName
    {
        get
        {
            return typeof(T).ToString();
        }
    }
    #endregion

    #region MonobehaviourMethods
    /// <summary>
    /// If correct singleton reference is null, set the object as the singleton.
    /// In other cases, this means the object is a duplicate and we will disable it.
    /// </summary>
    protected virtual void Awake()
    {
        // Duplicates are deactivated, not destroyed, and stay in the scene.
        if (instance != null && instance != this)
        {
            gameObject.SetActive(false);
            return;
        }

        instance = GetComponent<T>();
    }
    #endregion
}
