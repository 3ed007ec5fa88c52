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
    }

    public class MeshRenderer : Renderer { }

    public class SpriteMask : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class LineRenderer : Renderer
    {
        Gradient gradient = new Gradient();

        // Returns a copy, as Unity does; assign it back to apply changes.
        public Gradient colorGradient
        {
            get { var g = new Gradient(); g.SetKeys(gradient.colorKeys, gradient.alphaKeys); return g; }
            set { gradient = new Gradient(); if (value != null) gradient.SetKeys(value.colorKeys, value.alphaKeys); }
        }
    }
}
