// Stand-in for Rewired's Unity UI pieces: the standalone input module (UI navigation/submit/cancel from Rewired actions) and the Control Mapper screen, which rebinds keys and draws nothing.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Rewired.Integration.UnityUI
{
    // Each frame, while it is the current EventSystem's module: the horizontal/vertical actions move the selection
    // (on press and repeat), submit and cancel send OnSubmit/OnCancel to the selected object on button down. An id of -1 turns that part off.
    public class RewiredStandaloneInputModule : BaseInputModule
    {
        [SerializeField] int horizontalActionId = -1;
        [SerializeField] int verticalActionId = -1;
        [SerializeField] int submitActionId = -1;
        [SerializeField] int cancelActionId = -1;

        public int HorizontalActionId { get => horizontalActionId; set => horizontalActionId = value; }
        public int VerticalActionId { get => verticalActionId; set => verticalActionId = value; }
        public int SubmitActionId { get => submitActionId; set => submitActionId = value; }
        public int CancelActionId { get => cancelActionId; set => cancelActionId = value; }

        void Update()
        {
            var eventSystem = EventSystem.current;
            if (eventSystem == null || eventSystem.currentInputModule != this) return;
            var selected = eventSystem.currentSelectedGameObject;
            var player = ReInput.players.GetPlayer(0);
            if (selected == null || !eventSystem.sendNavigationEvents) return;

            float x = player.GetButtonRepeating(horizontalActionId) ? player.GetAxis(horizontalActionId) : 0f;
            float y = player.GetButtonRepeating(verticalActionId) ? player.GetAxis(verticalActionId) : 0f;
            if (x != 0f || y != 0f)
            {
                var move = new AxisEventData(eventSystem)
                {
                    moveVector = new Vector2(x, y),
                    moveDir = Mathf.Abs(x) > Mathf.Abs(y) ? (x > 0 ? MoveDirection.Right : MoveDirection.Left) : (y > 0 ? MoveDirection.Up : MoveDirection.Down)
                };
                ExecuteEvents.Execute(selected, move, ExecuteEvents.moveHandler);
            }
            if (player.GetButtonDown(submitActionId)) ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, new BaseEventData(eventSystem), ExecuteEvents.submitHandler);
            if (player.GetButtonDown(cancelActionId)) ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, new BaseEventData(eventSystem), ExecuteEvents.cancelHandler);
        }
    }
}

namespace Rewired.UI.ControlMapper
{
    // The binding fields are the scene's InputFieldInfo objects under it (a Button, a text showing the key). Clicking one
    // opens the listening window; the next key that goes down is bound to that field's action element map and the window
    // closes (its first button closes it with no change).
    public class ControlMapper : MonoBehaviour
    {
        // Stand-in only: the listening window's prefab, and how the scene closes a window (it is destroyed by default).
        [SerializeField] GameObject listeningWindowPrefab;
        public Action<GameObject> closeWindow = window => Destroy(window);

        GameObject window;
        ActionElementMap listening;
        int listenFromFrame;
        bool fieldsWired;

        public bool isOpen { get; private set; }
        public int currentPlayerId { get; private set; }
        public int currentKeyboardCategoryMapId { get; private set; }
        public int currentMapCategoryId { get; private set; }

        public void Open()
        {
            isOpen = true;
            if (!fieldsWired)
            {
                fieldsWired = true;
                foreach (var field in GetComponentsInChildren<InputFieldInfo>(true))
                {
                    var info = field;
                    field.GetComponent<Button>()?.onClick.AddListener(() => Listen(info.actionElementMapId));
                }
            }
            ForceRefresh();
        }

        public void SetCurrentPlayerId(int playerId) => currentPlayerId = playerId;
        public void SetCurrentKeyboardCategoryMap(int mapCategoryId) => currentKeyboardCategoryMapId = mapCategoryId;
        public void OnMapCategorySelected(int id, bool redraw) => currentMapCategoryId = id;

        // Each field shows the key of its action element map.
        public void ForceRefresh()
        {
            foreach (var field in GetComponentsInChildren<InputFieldInfo>(true))
            {
                var text = field.GetComponent<TMP_Text>();
                var map = ReInput.players.GetPlayer(0).controllers.maps.FindKeyboardElementMap(field.actionElementMapId);
                if (text != null) text.text = map != null ? map.keyCode.ToString() : "";
            }
        }

        void Listen(int elementMapId)
        {
            if (window != null || listeningWindowPrefab == null) return;
            listening = ReInput.players.GetPlayer(0).controllers.maps.FindKeyboardElementMap(elementMapId);
            if (listening == null) return;
            listenFromFrame = Time.frameCount + 1;
            window = Instantiate(listeningWindowPrefab, transform);
            window.GetComponentInChildren<Button>(true)?.onClick.AddListener(CloseWindow);
        }

        void Update()
        {
            if (window == null || Time.frameCount < listenFromFrame) return;
            foreach (KeyCode key in Enum.GetValues(typeof(KeyCode)))
            {
                if (key == KeyCode.None || !Input.GetKeyDown(key)) continue;
                listening.keyCode = key;
                InputState.KeyTakenFrame = Time.frameCount;
                ForceRefresh();
                CloseWindow();
                return;
            }
        }

        void CloseWindow()
        {
            if (window == null) return;
            closeWindow(window);
            window = null;
            listening = null;
        }
    }

    public class ButtonInfo : MonoBehaviour
    {
        public int intData;
    }

    public class InputFieldInfo : MonoBehaviour
    {
        public int actionElementMapId = -1;
    }
}

namespace Rewired.Demos
{
    // Only imported by src (nothing used); a type keeps the namespace.
    public static class DemosNamespace { }
}

namespace Rewired.Utils.Libraries.TinyJson
{
    // Only imported by src (nothing used); a type keeps the namespace.
    public static class TinyJsonNamespace { }
}
