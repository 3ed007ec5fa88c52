/*
 * Shared variable asset holding the current StarAbility. Only assets marked externalSet accept
 * SetValue, and StarAbility reads the value to mark the active orb in names.
 */
namespace Astrea
{
    using UnityEngine;

    [CreateAssetMenu(menuName = "Variables References/Astrea/Star Ability Reference")]
    public class StarAbilityReference : ScriptableObject
    {
        [Header("Variable")]
        [SerializeField] private bool externalSet;
        [SerializeField, NaughtyAttributes.HideIf("externalSet")] private StarAbility value;

        public StarAbility Value => value;

        public void SetValue(StarAbility value)
        {
            if (externalSet)
            {
                this.value = value;
            }
            else
            {
                // Otherwise the value is left unchanged and only a log message is written.
                Debug.Log($"Cannot set {name} from external source, because bool externalSet is false");
            }
        }
    }
}
