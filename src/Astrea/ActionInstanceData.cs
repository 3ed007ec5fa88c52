/*
 * Inspector-edited asset that holds the game states listed for point-and-click dragging and an
 * optional fixed position for the action description panel.
 */
using System.Collections.Generic;
using Astrea.GameStates;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ActionInstanceData", menuName = "Data/Battle/Dice System/ActionInstanceData")]
    public class ActionInstanceData : ScriptableObject
    {
        [SerializeField] List<GameState> pointAndClickDraggableStates;
        [SerializeField] bool enablePanelPosition;
        /// <summary>
        /// NaughtyAttributes hides this field in the inspector unless enablePanelPosition is
        /// ticked.
        /// </summary>
        [SerializeField, ShowIf(nameof(enablePanelPosition))] Vector3 actionDescriptionPanelPosition;

        public List<GameState> PointAndClickDraggableStates => pointAndClickDraggableStates;
        public bool EnablePanelPosition => enablePanelPosition;
        public Vector3 ActionDescriptionPanelPosition => actionDescriptionPanelPosition;
    }

}
