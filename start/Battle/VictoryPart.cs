// The battle scene's way to the end of a won run: the last area's boss beaten, the
// battle's victory panel leads to Astrea's Gate (AstreasGate): the characters' runes (the current
// one lights up), Orion's blocked slot, the open-gate button into Astrea's Heart when it is
// enabled, and the continue button that hands over to the final victory (EndOfBattleState).
using System.Linq;
using Astrea;
using Astrea.GameStates;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Start
{
    /// <summary>
    /// Puts the pieces that end a won run onto the battle scene's assets. It changes the objects
    /// the EndOfBattleState and the two Astrea handlers already hold, rather than adding anything
    /// to the scene.
    /// </summary>
    public static class VictoryPart
    {
        /// <summary>
        /// Reads the victory panel from the EndOfBattleState asset and gives its BattleVictoryPanel
        /// the gate prefab built below, with a 0.5 fade delay. It then gives the two Astrea
        /// handlers the effect prefabs for charging, bursting and the darkness between phases.
        /// </summary>
        public static void Build()
        {
            EndOfBattleState endOfBattle = SceneKit.Asset<EndOfBattleState>("Battle/States/EndOfBattleState");
            // Get returns an object, so the cast throws if battleVictoryPrefab holds anything
            // other than a GameObject. The panel is taken from the state itself, so the gate is
            // attached to the very prefab the state will show.
            GameObject victoryPanel = (GameObject)SceneKit.Get(endOfBattle, "battleVictoryPrefab");
            // The same EndOfBattleState is handed down to the gate, which keeps it as
            // endOfBattleState for its continue button.
            victoryPanel.GetComponent<BattleVictoryPanel>()
                .Set("astreasGatePrefab", AstreasGatePrefab(endOfBattle))
                .Set("delayToFadeOutToGate", 0.5f);

            // Astrea's Heart: the boss's bursts and charging, and the darkness between its two
            // phases (their art aside).
            SceneKit.Asset<AstreaFirstPhaseSplittingHandler>("Battle/AstreaFirstPhaseSplittingHandler")
                .Set("astreaChargingVFX", EngineHost.CreatePrefab("AstreaChargingVFX"))
                .Set("astreaBurstingVFX", EngineHost.CreatePrefab("AstreaBurstingVFX"));
            SceneKit.Asset<AstreaFirstPhaseToSecondPhaseHandler>("Battle/AstreaFirstPhaseToSecondPhaseHandler")
                .Set("astreaFirstPhaseToSecondPhaseVFXPrefab", EngineHost.CreatePrefab("AstreaDarknessClose"))
                .Set("astreaFirstPhaseToSecondPhaseNonVFXBlackPrefab", EngineHost.CreatePrefab("AstreaDarknessBlack"));
        }

        /// <summary>
        /// Builds the gate prefab in a fixed order. The AstreasGate component comes first because
        /// its methods are the callbacks of the runes, the Orion slot and the buttons made next.
        /// Its own fields are filled only after all those objects exist, and WirePrefab runs last.
        /// </summary>
        static GameObject AstreasGatePrefab(EndOfBattleState endOfBattle)
        {
            GameObject root = EngineHost.CreatePrefab("AstreasGate");
            // Adding a RectTransform swaps the root's plain Transform for a UI one, so the label,
            // rect and buttons below sit in UI space.
            root.AddComponent<RectTransform>();
            AstreasGate gate = root.AddComponent<AstreasGate>();
            SceneParts.Label("Title", root.transform, "AstreasGate_Title");

            // A rune per character; the current character's lights up, then the gate goes on.
            Transform runes = SceneKit.Make("Runes", root.transform).transform;
            // The names are fixed, and the array keeps their order: Moonie, Cellarius, Orion. Each
            // name picks its Character asset, so "Orion" reads "Characters/Orion". ToArray runs
            // the lazy Select once, here. Without it, every enumeration of the gate's array would
            // build a fresh set of rune objects.
            AstreasGateCharacterIcon[] icons = new[] { "Moonie", "Cellarius", "Orion" }.Select(name =>
            {
                // Each rune is a child of Runes named after its character, for example
                // "CellariusRune".
                GameObject icon = SceneKit.Make(name + "Rune", runes);
                // The icon's own SpriteRenderer is the single renderer it lights. Its TurnOnVFX
                // child is made inactive. Its one-second tween reports back to the gate when it
                // completes.
                return icon.AddComponent<AstreasGateCharacterIcon>()
                    .Set("spriteRenderersToTurnOn", new[] { icon.AddComponent<SpriteRenderer>() })
                    .Set("doTweenAnimation", Tween(icon, 1f, gate.CharacterIconTurningOnAnimationEnded))
                    .Set("character", SceneKit.Asset<Character>("Characters/" + name))
                    .Set("characterIconTurnOnVFX", SceneKit.Make("TurnOnVFX", icon.transform, false));
            }).ToArray();

            // Orion's slot opens when every other character has reached the heart.
            GameObject slot = SceneKit.Make("BlockedOrionSlot", root.transform);
            // The slot's two-second tween calls the gate's StartOrionUnlockedAnimation when it
            // completes. The moving-orbs child is made inactive, and its tween gets no callback
            // because Tween skips a null one.
            BlockedOrionSlot blockedOrionSlot = slot.AddComponent<BlockedOrionSlot>()
                .Set("doTweenAnimation", Tween(slot, 2f, gate.StartOrionUnlockedAnimation))
                .Set("blockedOrionSlotOrbsMovingVFXDoTweenAnimation", Tween(SceneKit.Make("OrbsMovingVFX", slot.transform, false), 2f, null));

            // Both buttons call straight into the gate. The gate is given only their GameObjects,
            // so their active state is what shows or hides them.
            Button openGate = SceneParts.MakeButton("OpenGate", root.transform, "AstreasGate_OpenGate", gate.OpenGateButtonPressed);
            // The open-gate button starts hidden, so it stays out of view until the gate enables
            // it.
            openGate.gameObject.SetActive(false);
            // The continue button uses the battle's own "Battle_Continue" label and leads to the
            // gate's ContinueButtonPressed.
            Button next = SceneParts.MakeButton("Continue", root.transform, "Battle_Continue", gate.ContinueButtonPressed);
            next.gameObject.SetActive(false);
            // The transition starts inactive. Its CanvasGroup is added here, and the
            // FadeCanvasGroup is added on the same object when the gate's fields are filled.
            RectTransform transition = SceneParts.Rect("Transition", root.transform, false);
            transition.gameObject.AddComponent<CanvasGroup>();

            // Besides the delays, the gate gets the icons in Moonie–Cellarius–Orion order and a
            // one-second runes tween that calls EnterAstreasHeart when it ends. It also gets a new
            // Orion cutscene prefab, built on every call of this method.
            gate
                .Set("delayToPlayGateMovingSFX", 0.5f)
                .Set("astreasGateCharacterIcons", icons)
                .Set("delayToTurnCharacterIconOn", 1f)
                .Set("blockedOrionSlot", blockedOrionSlot)
                .Set("delayToBlockedOrionSlotUnlockingAnimation", 1f)
                .Set("openGateButtonGameObject", openGate.gameObject)
                .Set("openGateRuneCharacterIconsDoTweenAnimation", Tween(SceneKit.Make("OpenGateRunes", root.transform), 1f, gate.EnterAstreasHeart))
                .Set("orionUnlockCutscenePrefab", OrionUnlockCutscenePrefab())
                .Set("timeToFadeOutToOrionUnlockCutscene", 0.5f)
                .Set("endOfBattleState", endOfBattle)
                .Set("continueButtonGameObject", next.gameObject)
                .Set("transitionFadeCanvasGroup", transition.gameObject.AddComponent<FadeCanvasGroup>());
            // Called only after every component and field of the gate prefab is in place.
            SceneKit.WirePrefab(root);
            return root;
        }

        // Orion's unlock: crystallized Orion speaks three sequences; the first ends with his crystal
        // removed, the second with the last karmic orb sent to him, the third with him shown
        // unlocked, whose continue button hands back to the gate.
        static GameObject OrionUnlockCutscenePrefab()
        {
            // Like the gate, the cutscene component is added early so its methods can serve as the
            // dialogue callbacks below. Its fields are filled last.
            GameObject root = EngineHost.CreatePrefab("OrionUnlockCutscene");
            root.AddComponent<RectTransform>();
            OrionUnlockCutscene cutscene = root.AddComponent<OrionUnlockCutscene>();
            GameObject orion = SceneKit.Make("Orion", root.transform);
            // His lines show in the speech bubbles the enemies use.
            UnitDialogue enemy = ((GameObject)SceneKit.Get(Object.FindObjectOfType<CorruptedAnimalsPopulator>(true), "corruptedAnimalPrefab")).GetComponent<UnitDialogue>();
            // Orion gets his own UnitDialogue. It shares the enemy's box prefab and feedback
            // canvas reference, but the box position is a child of Orion. FindObjectOfType with
            // true also searches inactive objects, so the populator only has to exist in the
            // scene.
            UnitDialogue orionDialogue = orion.AddComponent<UnitDialogue>()
                .Set("dialogueBoxPrefab", SceneKit.Get(enemy, "dialogueBoxPrefab"))
                .Set("dialogueBoxPosition", SceneKit.Make("DialogueBoxPosition", orion.transform).transform)
                .Set("purifyCorruptFeedbackCanvasTransformReference", SceneKit.Get(enemy, "purifyCorruptFeedbackCanvasTransformReference"));
            // One speaker is shared by all three dialogues, and it reads Orion's own UnitDialogue.
            UnitDialogueGetter speaker = orion.AddComponent<SelfTransformUnitDialogueGetter>();
            Transform karmicOrb = SceneKit.Make("KarmicOrb", orion.transform).transform;

            // The first dialogue starts by itself one second after Start, so the three sequences
            // need no outside trigger.
            DialogueHandler dialogueHandler = root.AddComponent<DialogueHandler>()
                .Set("playFirstDialogueOnStart", true)
                .Set("delayToPlayFirstDialogue", 1f);
            // An unlabeled button whose press advances the dialogue.
            SceneParts.MakeButton("DialogueInput", root.transform, null, dialogueHandler.OnDialogueInputPressed);
            // The array's order pairs each callback with a data asset. Index i reads "OrionUnlock"
            // + (i + 1), so OrionUnlock1 ends with StartOrionCrystalRemoveAnimation, OrionUnlock2
            // with FirstDialogueSequenceEnded, and OrionUnlock3 with SecondDialogueSequenceEnded.
            // Reordering the array changes which line triggers which step.
            UnityAction[] sequenceEnded = { cutscene.StartOrionCrystalRemoveAnimation, cutscene.FirstDialogueSequenceEnded, cutscene.SecondDialogueSequenceEnded };
            dialogueHandler.Set("dialogues", sequenceEnded.Select((ended, i) =>
            {
                // Each dialogue gets its own UnityEvent, so a finished sequence fires only its own
                // callback. Every dialogue is also marked as the end of a sequence, so each data
                // asset is a whole sequence.
                UnityEvent onEnded = new UnityEvent();
                onEnded.AddListener(ended);
                return new Dialogue()
                    .Set("unitDialogueGetter", speaker)
                    .Set("dialogueData", SceneKit.Asset<DialogueData>("Characters/Dialogue/OrionUnlock" + (i + 1)))
                    .Set("endOfDialogueSequence", true)
                    .Set("OnDialogueSequenceEnded", onEnded);
            }).ToArray());

            // The panel is built by EndRunPart under the cutscene. Its continue button looks up
            // the AstreasGate only when pressed. Without the true flag, FindObjectOfType searches
            // only active objects.
            UnlockablesPanel unlockables = EndRunPart.Unlockables(root.transform);
            ((UnityEvent)SceneKit.Get(unlockables, "onContinueButtonPressed")).AddListener(() => Object.FindObjectOfType<AstreasGate>().OnOrionUnlockCutsceneUnlockablesPanelContinueButtonPressed());
            // Once the karmic orb's one-second move to Orion ends, the dialogue handler is told to
            // unlock and play its next dialogue. This ties the orb tween to the dialogue order set
            // above.
            cutscene
                .Set("fadeInCircleDuration", 1f)
                .Set("orionSpineMeshRenderer", orion.AddComponent<MeshRenderer>())
                .Set("shadowSpriteRenderer", SceneKit.Make<SpriteRenderer>("Shadow", orion.transform))
                .Set("circleSpriteRenderers", new[] { SceneKit.Make<SpriteRenderer>("RunicCircle", root.transform) })
                .Set("castCircle", SceneKit.Make<SpriteRenderer>("CastCircle", root.transform))
                .Set("crystallizedOrion", SceneKit.Make<SpriteRenderer>("Crystal", orion.transform))
                .Set("orionUnitDialogue", orionDialogue)
                .Set("orionDecrystallyzingVFX", SceneKit.Make("DecrystallizingVFX", root.transform, false))
                .Set("karmicOrbTransform", karmicOrb)
                .Set("orbsHolder", SceneKit.Make("Orbs", root.transform).transform)
                .Set("unlockablesPanel", unlockables)
                .Set("orionCharacter", SceneKit.Asset<Character>("Characters/Orion"))
                .Set("dialogueHandler", dialogueHandler)
                .Set("karmicOrbInstanceMoveToOrion", Tween(karmicOrb.gameObject, 1f, dialogueHandler.UnlockAndPlayNextDialogue));
            // As with the gate, wiring comes last, after every field is set.
            SceneKit.WirePrefab(root);
            return root;
        }

        // An animation of the prefab (its art aside): it lasts its duration, then calls back.
        static DOTweenAnimation Tween(GameObject owner, float duration, UnityAction onComplete)
        {
            // Each call adds another DOTweenAnimation to the owner, so every object passed in gets
            // exactly one tween from this method.
            DOTweenAnimation tween = owner.AddComponent<DOTweenAnimation>();
            tween.duration = duration;
            // A null callback leaves onComplete without listeners, as with the orbs effect of the
            // Orion slot.
            if (onComplete != null) tween.onComplete.AddListener(onComplete);
            return tween;
        }
    }
}
