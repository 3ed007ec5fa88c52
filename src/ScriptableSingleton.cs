/*
 * Lazily loads one T asset from Resources and caches it statically.
 */
using UnityEngine;

/// <summary>
/// Use this class to store refreshable scriptable objects.
/// </summary>
public class ScriptableSingleton<T> : ScriptableObject
    where T : ScriptableObject
{
    #region MemberVariables
    private static T instance;
    #endregion

    #region Constants
    public const string FolderPath = "";
    #endregion

    #region Properties
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                // The asset name must be the type's full name, namespace included. A failed load
                // leaves instance null, so later calls retry.
                instance = Resources.Load<T>(typeof(T).ToString());
            }

            return instance;
        }
    }
    #endregion
}
