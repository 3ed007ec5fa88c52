/*
 * Exposes the localization manager's string lookup through an asset, so an ID can be resolved by
 * anything holding a reference to this object.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu( fileName = "OmenDescriptionIDReferences", menuName = "Data/Battle/Omens System/Omen Data/OmenDescriptionIDReferences" )]
    public class OmenDescriptionIDReferences : ScriptableObject
    {
        public string GetLocalizedString( string id )
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString( id );
        }
    }
}
