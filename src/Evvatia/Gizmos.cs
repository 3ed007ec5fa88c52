/*
 * Editor gizmo helpers that draw arrows, axis-aligned rectangles and closed 2D polygons through
 * UnityEngine.Gizmos. Arrow methods draw a shaft ray, then four short head rays from the shaft
 * tip. Rectangle methods build four corners and draw the four edges. Polygon methods join
 * consecutive vertices and close the loop, and one variant first scales, rotates and translates
 * each vertex. Lines use the current Gizmos color and matrix, so these calls belong in
 * OnDrawGizmos-style callbacks.
 */
using UnityEngine;

namespace Evvatia
{
    public static class Gizmos
    {
        public static void DrawArrowFromTo(Vector3 from, Vector3 to, float arrowHeadLength = 0.25f,
            float arrowHeadAngle = 20.0f)
        {
            // Normalizing makes the shaft exactly one unit long whatever the distance, so the tip
            // lands on to only when the points are one unit apart.
            var direction = (to - from).normalized;
            DrawArrow(from, direction, arrowHeadLength, arrowHeadAngle);
        }

        public static void DrawArrow(Vector3 origin, Vector3 direction, float arrowHeadLength = 0.25f,
            float arrowHeadAngle = 20.0f)
        {
            // DrawRay runs from origin to origin + direction, so the shaft length equals the
            // magnitude of direction.
            UnityEngine.Gizmos.DrawRay(origin, direction);
            DrawArrowHead(origin, direction, arrowHeadLength, arrowHeadAngle);
        }

        private static void DrawArrowHead(Vector3 origin, Vector3 direction, float arrowHeadLength = 0.25f,
            float arrowHeadAngle = 20.0f)
        {
            // Each head ray starts from LookRotation(direction), tilts by the angle about local X
            // for right and left or about local Y for up and down, then points back along the
            // shaft.
            Vector3 right = Quaternion.LookRotation(direction) * Quaternion.Euler(arrowHeadAngle, 0, 0) * Vector3.back;
            Vector3 left = Quaternion.LookRotation(direction) * Quaternion.Euler(-arrowHeadAngle, 0, 0) * Vector3.back;
            Vector3 up = Quaternion.LookRotation(direction) * Quaternion.Euler(0, arrowHeadAngle, 0) * Vector3.back;
            Vector3 down = Quaternion.LookRotation(direction) * Quaternion.Euler(0, -arrowHeadAngle, 0) * Vector3.back;
            // All four head rays start at the shaft tip and have length arrowHeadLength.
            UnityEngine.Gizmos.DrawRay(origin + direction, right * arrowHeadLength);
            UnityEngine.Gizmos.DrawRay(origin + direction, left * arrowHeadLength);
            UnityEngine.Gizmos.DrawRay(origin + direction, up * arrowHeadLength);
            UnityEngine.Gizmos.DrawRay(origin + direction, down * arrowHeadLength);
        }
        
        public static void DrawSquare(Vector2 center, Vector2 size)
        {
            // Corners are offsets from center; for example, center (2,1) with size (4,2) gives
            // halfSize (1,… no: halfSize (2,1) and corners (0,0), (4,0), (0,2), (4,2).
            Vector2 halfSize = size / 2;

            Vector2 botLeftCorner = new Vector2(-halfSize.x, -halfSize.y);
            Vector2 botRightCorner = new Vector2(halfSize.x, -halfSize.y);
            Vector2 topLeftCorner = new Vector2(-halfSize.x, halfSize.y);
            Vector2 topRightCorner = new Vector2(halfSize.x, halfSize.y);

            // The Vector2 sums convert to Vector3 with z = 0, so the rectangle lies in the XY
            // plane.
            Vector3 botLeftCornerWorld = center + botLeftCorner;
            Vector3 botRightCornerWorld = center + botRightCorner;
            Vector3 topLeftCornerWorld = center + topLeftCorner;
            Vector3 topRightCornerWorld = center + topRightCorner;

            UnityEngine.Gizmos.DrawLine(botLeftCornerWorld, botRightCornerWorld);
            UnityEngine.Gizmos.DrawLine(botLeftCornerWorld, topLeftCornerWorld);
            UnityEngine.Gizmos.DrawLine(topRightCornerWorld, topLeftCornerWorld);
            UnityEngine.Gizmos.DrawLine(topRightCornerWorld, botRightCornerWorld);
        }
        
        /// <summary>
        /// Draws the same kind of rectangle but anchored at its bottom-left corner; for example,
        /// corner (0,0) with size (4,2) reaches (4,2).
        /// </summary>
        public static void DrawSquare2(Vector2 bottomLeftCorner, Vector2 size)
        {
            Vector3 botLeft = bottomLeftCorner;
            Vector3 botRight = new Vector3(bottomLeftCorner.x + size.x, bottomLeftCorner.y);
            Vector3 topLeft = new Vector3(bottomLeftCorner.x, bottomLeftCorner.y + size.y);
            Vector3 topRight = bottomLeftCorner + size;

            UnityEngine.Gizmos.DrawLine(botLeft, botRight);
            UnityEngine.Gizmos.DrawLine(botLeft, topLeft);
            UnityEngine.Gizmos.DrawLine(topRight, topLeft);
            UnityEngine.Gizmos.DrawLine(topRight, botRight);
        }

        public static void DrawPolygon(Vector2[] vertices)
        {
            // Only arrays with more than three vertices are drawn, so a three-vertex triangle
            // draws nothing.
            if (vertices.Length > 3)
            {
                for (int i = 1; i < vertices.Length; i++)
                {
                    UnityEngine.Gizmos.DrawLine(vertices[i - 1], vertices[i]);
                }

                // Closing edge from the last vertex back to the first.
                UnityEngine.Gizmos.DrawLine(vertices[vertices.Length - 1], vertices[0]);
            }
        }
        
        public static void DrawPolygonTransformed(Vector2[] vertices, Vector2 scale, Quaternion rotation, Vector2 translate)
        {
            if (vertices.Length > 3)
            {
                // Each vertex is transformed once in the loop and the previous result is reused,
                // so each step draws the edge from transformed vertex i-1 to vertex i.
                Vector2 transformVertex = TransformVertex(vertices[0], scale, rotation, translate);
                Vector2 nextTransformVertex;
                for (int i = 1; i < vertices.Length; i++)
                {
                    nextTransformVertex = TransformVertex(vertices[i], scale, rotation, translate);
                    UnityEngine.Gizmos.DrawLine(transformVertex, nextTransformVertex);
                    transformVertex = nextTransformVertex;
                }
                // The closing edge transforms its two endpoints again instead of reusing the
                // loop's last value.
                transformVertex = TransformVertex(vertices[vertices.Length - 1], scale, rotation, translate);
                nextTransformVertex = TransformVertex(vertices[0], scale, rotation, translate);
                UnityEngine.Gizmos.DrawLine(transformVertex, nextTransformVertex);
                
                // Rotation acts on the vertex as a 3D vector with z = 0, then the XY result is
                // scaled per component and translated; for example, (1,0) rotated 90 degrees about
                // Z, scaled (2,2) and moved by (5,0) gives (5,2).
                Vector2 TransformVertex(Vector2 vertex, Vector2 scale, Quaternion rotation, Vector2 translate)
                {
                    return ((Vector2)(rotation * vertex)) * scale + translate;
                }
            }
        }
        
        public static void DrawPolygonTransformed(Vector2[] vertices, Transform transform)
        {
            // Takes local scale but world rotation and position, so a parent's scale is not
            // included.
            DrawPolygonTransformed(vertices, transform.localScale, transform.rotation, transform.position);
        }
    }
}
