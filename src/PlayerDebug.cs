/*
 * Debug asset holding a single invincibility flag for the player.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Debug/Player Debug")]
public class PlayerDebug : ScriptableObject
{
    public bool invincible;
}
