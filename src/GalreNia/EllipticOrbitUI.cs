/*
 * Moves a UI element along an ellipse every frame by writing its local position, so the ellipse is
 * centered on the parent's origin. Center is used only to place the editor gizmos. The angle is
 * Frequency times Time.time plus Phase. When the object is selected, the gizmos draw the center,
 * both radii as arrows and a polygon outline built in OnValidate.
 */
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;

namespace GalreNia
{
    [RequireComponent(typeof(RectTransform))]
    public class EllipticOrbitUI : MonoBehaviour
    {
        [Header("Properties")]
        [Tooltip("Center of ellipsis (drop an object's RectTransform here, usually an empty object).")]
        public RectTransform Center;

        [Tooltip("Larger radius of ellipsis.")]
        [SerializeField] public float RadiusMajor = 2f;
        [Tooltip("Shorter radius of ellipsis.")]
        [SerializeField] public float RadiusMinor = 1f;

        [Tooltip("Revolutions per second (for tangential speed control).")]
        [SerializeField] public float Frequency = .5f;
        [Tooltip("Initial angle (controls starting position - measured in radians).")]
        [SerializeField] public float Phase = 0;

        private RectTransform rectTransform;

        private Vector3 pos = Vector3.zero;

        [Header("Gizmos")]
        [Tooltip("Visual feedback in Editor only.")]
        [SerializeField] float GIZMOS_RADIUS = 0.5f;
        [SerializeField] int GIZMOS_RESOLUTION = 90;

        const float UI_CONVERSION_FACTOR = 0.0046f;

        Vector2[] gizmosPolygon;

        private void Start()
        {
            if (!rectTransform)
            {
                rectTransform = this.GetComponent<RectTransform>();
            }

            // Only the z of this world position survives, because RefreshPosition overwrites x and
            // y and then assigns the vector as a local position.
            pos = rectTransform.position;

            RefreshPosition();
        }

        private void Update()
        {
            RefreshPosition();
        }

        void RefreshPosition()
        {
            // Sine on x and cosine on y put angle 0 at the top. At angle 0 the element sits at (0,
            // RadiusMinor), and at angle π/2 at (RadiusMajor, 0). The angle grows by Frequency
            // radians per second.
            pos.x = (RadiusMajor * Mathf.Sin(Frequency * Time.time + Phase));
            pos.y = (RadiusMinor * Mathf.Cos(Frequency * Time.time + Phase));

            rectTransform.localPosition = pos;
        }

        private void OnValidate()
        {
            // The polygon is rebuilt only when inspector values change, so OnDrawGizmosSelected
            // reuses the stored array.
            gizmosPolygon = MountGizmosEllipse();
        }

        private void OnDrawGizmosSelected()
        {
            if (!rectTransform)
            {
                rectTransform = this.GetComponent<RectTransform>();
            }

            Gizmos.color = Color.green;

            Vector3 centerGizmo = (Center != null) ? Center.position : Vector3.zero;
            // Gizmo radii are scaled by UI_CONVERSION_FACTOR and follow the element's own right
            // and up axes.
            Vector3 rightGizmo = UI_CONVERSION_FACTOR * RadiusMajor * rectTransform.right;
            Vector3 upGizmo = UI_CONVERSION_FACTOR * RadiusMinor * rectTransform.up;

            Gizmos.DrawWireSphere(centerGizmo, GIZMOS_RADIUS);

            Evvatia.Gizmos.DrawArrow(centerGizmo, rightGizmo, 0.25f, 20f);
            Evvatia.Gizmos.DrawArrow(centerGizmo, rightGizmo * -1, 0.25f, 20f);
            Evvatia.Gizmos.DrawArrow(centerGizmo, upGizmo, 0.25f, 20f);
            Evvatia.Gizmos.DrawArrow(centerGizmo, upGizmo * -1, 0.25f, 20f);

            Evvatia.Gizmos.DrawPolygonTransformed(gizmosPolygon, rectTransform.localScale, rectTransform.rotation, centerGizmo);
        }

        // Visual only. Calculate polygonal vertices for the elipse.
        Vector2[] MountGizmosEllipse()
        {
            List<Vector2> vertices = new List<Vector2>();

            // Vertices are 2π/GIZMOS_RESOLUTION apart, 4 degrees at the default 90, and are traced
            // from the top like the runtime motion.
            for (int p = 0; p < GIZMOS_RESOLUTION; p++)
            {
                vertices.Add(new Vector2(UI_CONVERSION_FACTOR * RadiusMajor * Mathf.Sin(p * 2 * Mathf.PI / GIZMOS_RESOLUTION), UI_CONVERSION_FACTOR * RadiusMinor * Mathf.Cos(p * 2 * Mathf.PI / GIZMOS_RESOLUTION)));
            }

            return vertices.ToArray();
        }
    }
}
