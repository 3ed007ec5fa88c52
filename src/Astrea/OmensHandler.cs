/*
 * Base ScriptableObject for omen handlers; subclasses override the empty ResetSO.
 */
using UnityEngine;

namespace Astrea
{
    public class OmensHandler : ScriptableObject
    {
        public virtual void ResetSO()
        {
        }
    }
}
