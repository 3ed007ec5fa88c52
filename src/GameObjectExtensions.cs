using UnityEngine;

public static class GameObjectExtensions
{
    /// <summary>
    /// Sets the active state of every GameObject in the array.
    /// </summary>
    public static void SetActive(this GameObject[] goArray, bool toggle)
    {
        // A null entry throws and leaves the later objects unchanged.
        for (int i = 0; i < goArray.Length; i++)
        {
            goArray[i].SetActive(toggle);
        }
    }
}
