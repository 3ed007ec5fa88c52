/*
 * Plain record linking an owner GameObject and an Effect to a spawned instance; VFXHandler matches
 * on the first two and stores the third.
 */
using UnityEngine;
using Astrea;

namespace GalreNia
{
    public class VFXHolder
    {
        public GameObject VFXOwner;

        public Effect effectVFX;

        public GameObject VFXInstance;

        public VFXHolder(GameObject VFXOwner, Effect effectVFX, GameObject VFXInstance)
        {
            this.VFXOwner = VFXOwner;
            this.effectVFX = effectVFX;
            this.VFXInstance = VFXInstance;
        }
    }
}
