using NaughtyAttributes;
using UnityEngine;

namespace Astrea.GameElements
{
    /// <summary>
    /// What a battle action targets, shown in its name: with the ID enabled, the localized entry
    /// TargetNameID wraps the action name ("{0} to all enemies").
    /// </summary>
    [CreateAssetMenu(fileName = "TargetData", menuName = "Data/Battle/Target Data")]
    public class TargetData : ScriptableObject
    {
        [Header("Name")]
        [SerializeField] private bool enableTargetNameID;
        [SerializeField, ShowIf("enableTargetNameID")] private string targetNameID;

        public bool EnableTargetNameID => enableTargetNameID;
        public string TargetNameID => targetNameID;
    }
}
