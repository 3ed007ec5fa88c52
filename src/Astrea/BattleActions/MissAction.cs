/*
 * Casting spawns the effect at the caster for three seconds and plays the sound; no game state
 * changes.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "MissAction", menuName = "Data/Battle/Battle Actions/Purification Actions/Miss Action")]
    public class MissAction : BattleAction
    {
        public override void Cast(GameObject source)
        {
            SpawnVFX(GetVFXOwnerPosition(source), 3f);
            PlaySFX();
        }
    }
}
