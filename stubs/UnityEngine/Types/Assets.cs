// Stand-in for the UnityEngine asset classes (Texture, Texture2D, Sprite, Font, AudioClip, Shader, Material, MaterialPropertyBlock): blank placeholders that keep their values.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
    }

    public class Sprite : Object
    {
    }

    public class Font : Object { }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            int id;
            if (!s_ids.TryGetValue(name, out id)) { id = s_ids.Count + 1; s_ids[name] = id; }
            return id;
        }
    }

    // Named values set on a material or a renderer, keyed by Shader.PropertyToID.
    public class MaterialPropertyBlock
    {
        internal Dictionary<int, object> m_values = new Dictionary<int, object>();

        public void SetColor(int nameID, Color value) { m_values[nameID] = value; }
        public void SetTexture(int nameID, Texture value) { m_values[nameID] = value; }
        public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }
    }

    public class Material : Object
    {
        internal MaterialPropertyBlock m_props = new MaterialPropertyBlock();

        public Material() { }

        public void SetTexture(string name, Texture value) { m_props.SetTexture(name, value); }
    }
}
