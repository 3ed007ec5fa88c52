/*
 * Persists a list of ScriptableObjects as indented JSON files under
 * Application.persistentDataPath, one file per list position. SaveData writes every entry.
 * LoadData overwrites each asset's fields in place from its file, or writes the file when none
 * exists. DeleteFile resets each asset and removes its file.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using NaughtyAttributes;

[CreateAssetMenu(menuName = "Tools/ScriptableObjectsSaveSystem")]
public class ScriptableObjectsSaveSystem : ScriptableObject
{
    [Header("Scriptable Objects List")]
    public List<ScriptableObject> objectsToPersist;
    string gameDataFileName = "SaveData";

    [Button()]
    public void SaveData()
    {
        UnityEngine.Debug.Log("Saving data");
        for (int i = 0; i < objectsToPersist.Count; i++)
        {
            UnityEngine.ScriptableObject scriptableObject = objectsToPersist[i];
            // The file name comes from the list index: the third entry maps to SaveData2.json, so
            // reordering the list pairs assets with other files.
            string filePath = Path.Combine(Application.persistentDataPath, $"{gameDataFileName}{i}.json");
            File.WriteAllText(filePath, JsonUtility.ToJson(scriptableObject, true));

            if (File.Exists(filePath))
                UnityEngine.Debug.Log("Data saved at " + filePath);
        }
    }

    [Button()]
    public void LoadData()
    {
        UnityEngine.Debug.Log("Trying to load");
        for (int i = 0; i < objectsToPersist.Count; i++)
        {
            string filePath = Path.Combine(Application.persistentDataPath, $"{gameDataFileName}{i}.json");
            UnityEngine.Debug.Log(filePath);

            if (File.Exists(filePath))
            {
                UnityEngine.Debug.Log("File exists, loading file");
                // FromJsonOverwrite keeps the same asset instance, so references to it stay valid.
                JsonUtility.FromJsonOverwrite(File.ReadAllText(filePath), objectsToPersist[i]);
            }
            else
            {
                UnityEngine.Debug.Log("File not found, creating a new one");
                File.WriteAllText(filePath, JsonUtility.ToJson(objectsToPersist[i], true));
            }
        }
    }

    [Button()]
    public void DeleteFile()
    {
        for (int i = 0; i < objectsToPersist.Count; i++)
        {
            (objectsToPersist[i] as IResetableBuildState).OnResetToBuildState();
            string filePath = Path.Combine(Application.persistentDataPath, $"{gameDataFileName}{i}.json");
            UnityEngine.Debug.Log(filePath);
            File.Delete(filePath);

            if (File.Exists(filePath))
            {
                UnityEngine.Debug.Log("File still exists");
            }
            else
            {
                UnityEngine.Debug.Log("File deleted");
            }
        }
    }
}
