// Stand-in for Unity's graphics assets (Texture, Texture2D, Sprite, Mesh, Shader, Material, MaterialPropertyBlock, GraphicsBuffer): values kept, nothing drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat { BC7 = 25 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public TextureFormat format { get; private set; }
        /// <summary>
        /// mipChain is ignored here, while Unity gives the texture a full mipmap chain when it is
        /// true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { base.width = width; base.height = height; format = textureFormat; }

        // Reads the size from a PNG header; other image data keeps the current size.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 4) return false;
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
                return true;
            }
            return data[0] == 0xFF && data[1] == 0xD8;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
    }

    public class Mesh : Object { }

    public class GraphicsBuffer { }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
                return id;
            }
        }
    }

    // Property values of a material or property block; lists so that Instantiate deep-copies them.
    [Serializable]
    internal class ShaderValues
    {
        public List<int> ids = new List<int>();
        public List<Vector4> values = new List<Vector4>();

        int Slot(int id, bool create)
        {
            int i = ids.IndexOf(id);
            if (i < 0 && create) { ids.Add(id); values.Add(Vector4.zero); i = ids.Count - 1; }
            return i;
        }
        public void Set(int id, Vector4 v) => values[Slot(id, true)] = v;
        public Vector4 Get(int id) { int i = Slot(id, false); return i < 0 ? Vector4.zero : values[i]; }
        public void Clear() { ids.Clear(); values.Clear(); }
        public void CopyFrom(ShaderValues o) { ids = new List<int>(o.ids); values = new List<Vector4>(o.values); }
    }

    public class Material : Object
    {
        internal ShaderValues props = new ShaderValues();
        static readonly int ColorId = Shader.PropertyToID("_Color");

        Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            renderQueue = source.renderQueue;
            props.CopyFrom(source.props);
            name = source.name;
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = -1;
        public Color color { get => GetColor(ColorId); set => SetColor(ColorId, value); }

        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetFloat(int nameID, float value) => props.Set(nameID, new Vector4(value, 0f, 0f, 0f));
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int nameID) => props.Get(nameID).x;
        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public void SetColor(int nameID, Color value) => props.Set(nameID, value);
        public Color GetColor(int nameID) => props.Get(nameID);
        public void SetVector(int nameID, Vector4 value) => props.Set(nameID, value);
        public Vector4 GetVector(int nameID) => props.Get(nameID);
    }

    public sealed class MaterialPropertyBlock
    {
        internal ShaderValues props = new ShaderValues();
        public void Clear() => props.Clear();
        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetFloat(int nameID, float value) => props.Set(nameID, new Vector4(value, 0f, 0f, 0f));
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int nameID) => props.Get(nameID).x;
        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public void SetColor(int nameID, Color value) => props.Set(nameID, value);
        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
        public Color GetColor(int nameID) => props.Get(nameID);
    }
}
