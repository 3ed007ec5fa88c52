/*
 * Serves as the base for omens that fire when an Astrium effect triggers. Initialize asks the
 * subclass for an Action through GetOmenAction and adds it to the Orion handler's
 * AstriumActivatedOmenActions list. OmenRemoved later removes that same delegate object, so
 * Initialize must run first. The description wraps the base action text in a localized "when
 * triggered" pattern that names the Astrium effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GalreNia.Events;
using Rewired;
using Astrea.BattleActions;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;


namespace Astrea
{
    public class AstriumActivatedOmenData : OmenData
    {
        //--------------------- Visible private attributes -------------------------------
        [Header("Astrium Activated Omen")]
        [SerializeField] protected OrionOmensHandler orionOmensHandler;
        /// <summary>
        /// Supplies the effect name shown in the description.
        /// </summary>
        [SerializeField] protected AstriumEffect astriumEffect;
        //-------------------------------------------------------------------------------

        //--------------------- Hidden attributes -------------------------
        [NonSerialized] private Action omenAction;
        //------------------------------------------------------------

        //--------------------MonoBehaviour Callbacks----------------------

        //-------------------------------------------------------------------------------

        //----------------------- Public methods --------------------------------X

        public override void Initialize(OmenInstance omenInstance)
        {
            // Stored because removal needs the same delegate object that was added, and a rebuilt
            // lambda would be a different object.
            omenAction = GetOmenAction(omenInstance);
            orionOmensHandler.AstriumActivatedOmenActions.Add(omenAction);
        }

        /// <summary>
        /// Subclasses override this to return the behavior that runs on each Astrium trigger.
        /// </summary>
        protected virtual Action GetOmenAction(OmenInstance omenInstance)
        {
            // With this default, the value added to the list is null.
            return null;
        }


        public override void OmenRemoved()
        {
            // Removes the delegate stored by the last Initialize.
            orionOmensHandler.AstriumActivatedOmenActions.Remove(omenAction);
        }


        public override string OmenConvertedDescription()
        {
            string actionDescription = base.OmenConvertedDescription();
            // {0} is the Astrium effect's name and {1} is the base action description.
            return Smart.Format(localizationManager.GetLocalizedWhenTriggered(), astriumEffect.GetEffectName(), actionDescription);
        }

        //-----------------------------------------------------------------------

        //----------------------- Private methods --
    }
}
