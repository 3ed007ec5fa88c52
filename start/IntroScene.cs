// The intro cutscene (build index 1): its texts one after another, "Next" to advance, "Skip" to
// leave for the main menu. Leaving it records that the intro was played.
using System.Reflection;
using Astrea;
using DalveRio.SolvoZa.Components.Timers;
using DG.Tweening;
using GalreNia.Events;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Start
{
    public static class IntroScene
    {
        // The texts IntroCutscene1..IntroCutscene3 of the string table.
        const string CutsceneTextID = "IntroCutscene";
        const int TextCount = 3;
        const float NextTextDelay = 0.5f;

        public static void Build()
        {
            GameController gameController = SceneParts.GameController;
            SaveSystem saveSystem = SceneParts.SaveSystem;

            SceneParts.MakeSceneSystems();

            RectTransform root = SceneParts.Rect("IntroCutscene");
            IntroCutsceneHandler handler = root.gameObject.AddComponent<IntroCutsceneHandler>();

            // Clicking anywhere advances, as the full-screen pointer-click trigger would.
            SceneParts.MakeButton("Next", root, null, handler.OnPointerClick);

            TextMeshProUGUI cutsceneText = SceneParts.Rect("CutsceneText", root).gameObject.AddComponent<TextMeshProUGUI>();
            DOTweenAnimation cutsceneTextDoTween = cutsceneText.Add<DOTweenAnimation>();
            DOTweenAnimation fadeOutCutsceneTextDoTween = cutsceneText.Add<DOTweenAnimation>();

            GameObject mouseVersionText = SceneParts.Label("MouseHint", root, "IntroCutscene_MouseHint").gameObject;
            GameObject joystickVersionText = SceneParts.Label("JoystickHint", root, "IntroCutscene_JoystickHint", false).gameObject;

            // Leaving the intro: by the skip button, or after the last text.
            UnityAction leave = () =>
            {
                saveSystem.SaveIntroductionCutscene(true);
                gameController.GoToMainMenu();
            };
            Button skip = SceneParts.MakeButton("Skip", root, "IntroCutscene_Skip", leave);
            skip.Add<SkipCutsceneButton>().Set("rectTransform", (RectTransform)skip.transform);
            SkipButtonJoystickKeyboardGlyph skipGlyph = skip.Add<SkipButtonJoystickKeyboardGlyph>();

            // After each text: allow advancing, or leave after the last one.
            UnityEvent[] afterTextAnimationAction = new UnityEvent[TextCount];
            for (int i = 0; i < TextCount; i++)
            {
                afterTextAnimationAction[i] = new UnityEvent();
                afterTextAnimationAction[i].AddListener(i < TextCount - 1 ? handler.SetCanExecuteTextFade : leave);
            }

            handler
                .Set("isJoystickBeingUsed", SceneParts.IsJoystickBeingUsed)
                .Set("gameController", gameController)
                .Set("afterTextAnimationAction", afterTextAnimationAction)
                .Set("cutsceneTextID", CutsceneTextID)
                .Set("cutsceneText", cutsceneText)
                .Set("cutsceneTextDoTween", cutsceneTextDoTween)
                .Set("fadeOutCutsceneTextDoTweenAnimation", fadeOutCutsceneTextDoTween)
                .Set("OnEscapePress", SceneKit.Asset<VoidEvent>("Events/OnEscapePress"))
                .Set("mouseVersionTextGameObject", mouseVersionText)
                .Set("joystickVersionTextGameObject", joystickVersionText)
                .Set("setingsButtonImages", new Image[0])
                .Set("skipButtonJoystickKeyboardGlyph", skipGlyph);
            SceneParts.OnBool(root.gameObject, "Events/OnInputChangedToMouseToggleObjects", handler.OnInputChangedToMouseToggleObjects);

            // The tweens' completion events: a text shown runs its after-text action, a text faded
            // out brings the next one.
            cutsceneTextDoTween.onComplete.AddListener(() => handler.InvokeAfterTextAnimationAction(0f));
            fadeOutCutsceneTextDoTween.onComplete.AddListener(() => handler.NextCutsceneText(NextTextDelay));

            // The first text comes a moment after the scene opens.
            TimerBehaviour start = SceneKit.Make<TimerBehaviour>("IntroStart").Set("duration", 1f);
            ((UnityEvent)SceneKit.Get(start, "onTimerEnd")).AddListener(() => handler.NextCutsceneText(0f));
            // The timer counts in Update and removes itself when it ends; frames are pending until then.
            EngineHost.PendingSources.Add(() => start != null);

            SceneKit.Wire();
        }
    }
}
