// The battle scene's way to the end of a won run (issue 18): the last area's boss beaten, the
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
    public static class VictoryPart
    {
        public static void Build()
        {
            EndOfBattleState endOfBattle = SceneKit.Asset<EndOfBattleState>("Battle/States/EndOfBattleState");
            GameObject victoryPanel = (GameObject)SceneKit.Get(endOfBattle, "battleVictoryPrefab");
            victoryPanel.GetComponent<BattleVictoryPanel>()
                .Set("astreasGatePrefab", AstreasGatePrefab(endOfBattle))
                .Set("delayToFadeOutToGate", 0.5f);
        }

        static GameObject AstreasGatePrefab(EndOfBattleState endOfBattle)
        {
            GameObject root = EngineHost.CreatePrefab("AstreasGate");
            root.AddComponent<RectTransform>();
            AstreasGate gate = root.AddComponent<AstreasGate>();
            SceneParts.Label("Title", root.transform, "AstreasGate_Title");

            // A rune per character; the current character's lights up, then the gate goes on.
            Transform runes = SceneKit.Make("Runes", root.transform).transform;
            AstreasGateCharacterIcon[] icons = new[] { "Moonie", "Cellarius", "Orion" }.Select(name =>
            {
                GameObject icon = SceneKit.Make(name + "Rune", runes);
                return icon.AddComponent<AstreasGateCharacterIcon>()
                    .Set("spriteRenderersToTurnOn", new[] { icon.AddComponent<SpriteRenderer>() })
                    .Set("doTweenAnimation", Tween(icon, 1f, gate.CharacterIconTurningOnAnimationEnded))
                    .Set("character", SceneKit.Asset<Character>("Characters/" + name))
                    .Set("characterIconTurnOnVFX", SceneKit.Make("TurnOnVFX", icon.transform, false));
            }).ToArray();

            // Orion's slot opens when every other character has reached the heart.
            GameObject slot = SceneKit.Make("BlockedOrionSlot", root.transform);
            BlockedOrionSlot blockedOrionSlot = slot.AddComponent<BlockedOrionSlot>()
                .Set("doTweenAnimation", Tween(slot, 2f, gate.StartOrionUnlockedAnimation))
                .Set("blockedOrionSlotOrbsMovingVFXDoTweenAnimation", Tween(SceneKit.Make("OrbsMovingVFX", slot.transform, false), 2f, null));

            Button openGate = SceneParts.MakeButton("OpenGate", root.transform, "AstreasGate_OpenGate", gate.OpenGateButtonPressed);
            openGate.gameObject.SetActive(false);
            Button next = SceneParts.MakeButton("Continue", root.transform, "Battle_Continue", gate.ContinueButtonPressed);
            next.gameObject.SetActive(false);
            RectTransform transition = SceneParts.Rect("Transition", root.transform, false);
            transition.gameObject.AddComponent<CanvasGroup>();

            gate
                .Set("delayToPlayGateMovingSFX", 0.5f)
                .Set("astreasGateCharacterIcons", icons)
                .Set("delayToTurnCharacterIconOn", 1f)
                .Set("blockedOrionSlot", blockedOrionSlot)
                .Set("delayToBlockedOrionSlotUnlockingAnimation", 1f)
                .Set("openGateButtonGameObject", openGate.gameObject)
                .Set("openGateRuneCharacterIconsDoTweenAnimation", Tween(SceneKit.Make("OpenGateRunes", root.transform), 1f, gate.EnterAstreasHeart))
                .Set("timeToFadeOutToOrionUnlockCutscene", 0.5f)
                .Set("endOfBattleState", endOfBattle)
                .Set("continueButtonGameObject", next.gameObject)
                .Set("transitionFadeCanvasGroup", transition.gameObject.AddComponent<FadeCanvasGroup>());
            SceneKit.WirePrefab(root);
            return root;
        }

        // An animation of the prefab (its art aside): it lasts its duration, then calls back.
        static DOTweenAnimation Tween(GameObject owner, float duration, UnityAction onComplete)
        {
            DOTweenAnimation tween = owner.AddComponent<DOTweenAnimation>();
            tween.duration = duration;
            if (onComplete != null) tween.onComplete.AddListener(onComplete);
            return tween;
        }
    }
}
