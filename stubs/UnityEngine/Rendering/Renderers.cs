// Stand-in for Unity's renderer components (Renderer, SpriteRenderer, MeshRenderer, LineRenderer, SpriteMask): values kept, nothing drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material shared;
        bool ownsMaterial;
        MaterialPropertyBlock block;

        public bool enabled { get; set; } = true;
        public bool isVisible => enabled && gameObject != null && gameObject.activeInHierarchy;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";

        public Material sharedMaterial { get => shared; set { shared = value; ownsMaterial = false; } }
        // Reading material gives this renderer its own copy of the shared material, as in Unity.
        public Material material
        {
            get
            {
                if (!ownsMaterial && shared != null) { shared = new Material(shared) { name = shared.name + " (Instance)" }; ownsMaterial = true; }
                return shared;
            }
            set { shared = value; ownsMaterial = true; }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null) { block = null; return; }
            block = new MaterialPropertyBlock();
            block.props.CopyFrom(properties.props);
        }
        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.Clear();
            if (block != null) dest.props.CopyFrom(block.props);
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class LineRenderer : Renderer
    {
        Gradient gradient = new Gradient();
        readonly List<Vector3> positions = new List<Vector3>();

        // Returns a copy, as Unity does; assign it back to apply changes.
        public Gradient colorGradient
        {
            get { var g = new Gradient(); g.SetKeys(gradient.colorKeys, gradient.alphaKeys); return g; }
            set { gradient = new Gradient(); if (value != null) gradient.SetKeys(value.colorKeys, value.alphaKeys); }
        }
        public int positionCount
        {
            get => positions.Count;
            set { while (positions.Count < value) positions.Add(Vector3.zero); if (positions.Count > value) positions.RemoveRange(value, positions.Count - value); }
        }
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
        public void SetPositions(Vector3[] newPositions) { positions.Clear(); positions.AddRange(newPositions); }
    }
}
