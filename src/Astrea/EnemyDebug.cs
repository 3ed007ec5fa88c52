/*
 * Debug asset holding two enemy flags, invincible and allEnemiesOneHP, with a setter for the
 * second.
 */
using UnityEngine;


namespace Astrea
{
    [CreateAssetMenu(menuName = "Debug/Enemy Debug")]
    public class EnemyDebug : ScriptableObject
    {
        public bool invincible = false;

        public bool allEnemiesOneHP = false;

        public void ToggleAllEnemiesOneHP(bool toggle)
        {
            allEnemiesOneHP = toggle;
        }
    }
}
