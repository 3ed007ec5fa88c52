using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Gamepad control of the map: the axis moves between the nodes that can be travelled to
    /// (their buttons are interactable), left to right, the map scrolls to the highlighted node and
    /// select travels there.
    /// </summary>
    public class MapJoystickInput : ZoomableListJoystickInput
    {
        private MapManager mapManager;

        public void Initialize(MapManager mapManager)
        {
            this.mapManager = mapManager;

            List<ZoomableInstance> nodes = new List<ZoomableInstance>();
            foreach (UnityEngine.UI.Button button in mapManager.GetComponentsInChildren<UnityEngine.UI.Button>())
            {
                ZoomableInstance zoomableInstance = button.GetComponentInParent<ZoomableInstance>();
                if (button.interactable && zoomableInstance && !nodes.Contains(zoomableInstance))
                {
                    nodes.Add(zoomableInstance);
                }
            }

            InitializeList(nodes.OrderBy(node => node.transform.position.x));
            ScrollToCurrentNode();
        }

        public void DisableMapJoystickInput()
        {
            Disable();
        }

        protected override void Update()
        {
            int previousIndex = selectedIndex;

            base.Update();

            if (enabled && selectedIndex != previousIndex)
            {
                ScrollToCurrentNode();
            }
        }

        private void ScrollToCurrentNode()
        {
            ZoomableInstance currentZoomableInstance = GetCurrentZoomableInstance();
            MapScroll mapScroll = mapManager.GetComponentInChildren<MapScroll>();
            if (!currentZoomableInstance || mapScroll == null) return;

            mapScroll.AnimateScrollToPositionJoystick(currentZoomableInstance.GetComponent<RectTransform>(), null);
        }
    }
}
