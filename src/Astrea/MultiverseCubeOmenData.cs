/*
 * Omen whose only work is to flag shuffling as active through a shared bool reference: true in
 * Initialize, false in OmenRemoved.
 */
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "MultiverseCubeOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/MultiverseCube Omen Data")]
    public class MultiverseCubeOmenData : OmenData
    {
        [Header("Multiverse Cube")][SerializeField] private BoolReference shuffleOmenActiveBoolReference;

        public override void Initialize(OmenInstance omenInstance)
        {
            shuffleOmenActiveBoolReference.SetValue(true);
        }

        public override void OmenRemoved()
        {
            shuffleOmenActiveBoolReference.SetValue(false);
        }
    }
}
