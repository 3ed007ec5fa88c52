// The battle scene's speech bubbles: a unit's line shows in a bubble taken from the
// pool, over the unit, for a few seconds. The enemies say their start-of-battle and
// over-corruption lines (from their data's dialogue); the player says the warnings the battle
// raises (a hand about to be full at the start of a choice, virtues left unused when the pointer
// is on End Turn).
using Astrea;
using GalreNia.Variables;
using TMPro;
using UnityEngine;

namespace Start
{
    public static class DialoguePart
    {
        public static void Build()
        {
            GameObject bubble = SpeechBubblePrefab();
            Object.FindObjectOfType<PoolHandler>(true).AddPool(bubble);

            GameObject enemy = (GameObject)SceneKit.Get(Object.FindObjectOfType<CorruptedAnimalsPopulator>(true), "corruptedAnimalPrefab");
            Speaks(enemy.GetComponent<UnitDialogue>(), bubble);
            UnitDialogue player = Object.FindObjectOfType<PlayerCorruptionStats>(true).GetComponent<UnitDialogue>();
            Speaks(player, bubble)
                .Set("enableOverrideTimeToHideDialogueBox", true)
                .Set("overrideTimeToHideDialogueBox", 3f);
            SceneParts.OnString(player.gameObject, "Events/OnShowThenHideDialogueCustomizedPlayer", player.OnShowThenHideDialogueCustomizedPlayer);

            // What makes the player speak: the hand's size at each choice, and End Turn hovered.
            BattleHandler battleHandler = Object.FindObjectOfType<BattleHandler>(true);
            SceneParts.OnVoid(battleHandler.gameObject, "Events/OnStartChooseActionState", battleHandler.OnStartChooseActionState);
            SceneParts.OnVoid(battleHandler.gameObject, "Events/OnMouseOverEndTurn", battleHandler.OnMouseOverEndTurn);
            EndTurnDescriptionData endTurnDescription = SceneKit.Asset<EndTurnDescriptionData>("UI/EndTurnDescriptionData");
            MouseOverButtons endTurn = Object.FindObjectOfType<EndTurnButton>(true).GetComponent<MouseOverButtons>()
                .Set("buttonDescriptionData", endTurnDescription)
                .Set("enableOnMouseOverEvent", true);
            ((UnityEngine.Events.UnityEvent)SceneKit.Get(endTurn, "onMouseOverEvent")).AddListener(endTurnDescription.OnMouseOver);
        }

        // A unit's bubbles come from the pool and stand at its dialogue anchor, over its head.
        static UnitDialogue Speaks(UnitDialogue unitDialogue, GameObject bubble)
        {
            Transform anchor = unitDialogue.DialogueBoxPosition;
            if (anchor == null)
            {
                anchor = SceneKit.Make("DialogueBoxPosition", unitDialogue.transform).transform;
                anchor.localPosition = new Vector3(0f, 2f, 0f);
            }
            return unitDialogue
                .Set("dialogueBoxPrefab", bubble)
                .Set("dialogueBoxPosition", anchor)
                .Set("purifyCorruptFeedbackCanvasTransformReference", SceneKit.Asset<TransformReference>("Variables/PurifyCorruptFeedbackCanvasTransformReference"));
        }

        // A bubble: its frames (the default one, or the warning one) and the typed line.
        static GameObject SpeechBubblePrefab()
        {
            GameObject root = EngineHost.CreatePrefab("SpeechBubble");
            root.AddComponent<RectTransform>();
            SceneParts.DialogueBox(root);
            return root;
        }
    }
}
