/*
 * Scene object that stands for one star ability orb. It forwards orb and turn hooks to its
 * StarAbility asset and adds blink feedback when the orb is entered or activated. Initialize must
 * run before any hook, since it sets the asset the hooks call into. The angle is only stored here
 * for other code to read.
 */
namespace Astrea
{
    using DG.Tweening;
    using GalreNia;
    using UnityEngine;
    using UnityEngine.UI;

    public class StarAbilityInstance : ZoomableInstance
    {
        [Header("VFX")]
        [SerializeField] private float blinkDuration;
        [SerializeField] private AnimationCurve blinkCurve;
        [SerializeField] private float punchScaleAmount;
        [SerializeField] private float punchDuration;
        [SerializeField] private GameObject defaultVFXPrefab;

        [Header("Components")]
        [SerializeField] private Image starImage;

        private StarAbility starAbility;
        private float currentAngle;
        private bool overrideOrbVfx;
        private GameObject overrideOrbVfxPrefab;

        public StarAbility StarAbility => starAbility;
        public float CurrentAngle => currentAngle;
        
        public void SetCurrentAngle(float currentAngle)
        {
            this.currentAngle = currentAngle;
        }

        public void OnOverrideOrbVFXPrefab(GameObject overrideOrbVfxPrefab)
        {
            overrideOrbVfx = true;
            this.overrideOrbVfxPrefab = overrideOrbVfxPrefab;
        }
        
        /// <summary>
        /// Clears both the flag and the prefab, so blinks return to defaultVFXPrefab.
        /// </summary>
        public void OnResetOverrideOrbVFXPrefab()
        {
            overrideOrbVfx = false;
            overrideOrbVfxPrefab = null;
        }

        public void Initialize(StarAbility starAbility)
        {
            this.starAbility = starAbility;
            // Clones the material so the _ColorBlend tween in BlinkOrb changes only this orb, not
            // every image that shares the asset material.
            starImage.material = Instantiate(starImage.material);
        }

        public override void InitializeActionDescriptionPanel()
        {
            actionDescriptionPanel.InitializeStarAbility(starAbility);
        }

        public void OnEnteringStar()
        {
            BlinkOrb();
            starAbility.OnEnteringStar();
        }

        public void OnExitingStar()
        {
            starAbility.OnExitingStar();
        }
        
        public void OnEndTurnStarAbility()
        {
            starAbility.OnEndTurnStarAbility();
        }

        public void OnStartTurnStarAbility()
        {
            starAbility.OnStartTurnStarAbility();
        }

        public void OnActivateStarAbility()
        {
            BlinkOrb();
            starAbility.OnActivateStarAbility();
        }

        private void BlinkOrb()
        {
            // Uses the override prefab while one is set, otherwise the default.
            ReferenceSingleton<VFXHandler>.Instance.GetVFX(overrideOrbVfx ? overrideOrbVfxPrefab : defaultVFXPrefab, transform.position, 3f);
            StartCoroutine(starImage.material.TweenFloatProperty("_ColorBlend", 0f, 1f, blinkDuration, blinkCurve));
            // Punch scale with a vibrato of 10.
            transform.DOPunchScale(Vector3.one * punchScaleAmount, punchDuration, 10);
        }
    }
}
