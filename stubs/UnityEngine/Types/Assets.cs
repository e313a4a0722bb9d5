// Stand-in for the UnityEngine asset classes (Texture, Texture2D, Sprite, Font, AudioClip, Shader, Material, MaterialPropertyBlock): blank placeholders that keep their values.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // No image decoder: the texture keeps its size.
        public bool LoadImage(byte[] data) { return data != null; }
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; set; }
        public Rect rect { get; set; }
    }

    public class Font : Object { }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();

        public static Shader Find(string name) { Shader s = new Shader(); s.name = name; return s; }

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

        internal T Get<T>(int id) { object v; return m_values.TryGetValue(id, out v) && v is T ? (T)v : default(T); }
        public bool isEmpty { get { return m_values.Count == 0; } }
        public void Clear() { m_values.Clear(); }
        public void SetColor(int nameID, Color value) { m_values[nameID] = value; }
        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { m_values[nameID] = value; }
        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetTexture(int nameID, Texture value) { m_values[nameID] = value; }
        public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }
        public Color GetColor(int nameID) { return Get<Color>(nameID); }
        public float GetFloat(int nameID) { return Get<float>(nameID); }
        public Texture GetTexture(int nameID) { return Get<Texture>(nameID); }
    }

    public class Material : Object
    {
        internal MaterialPropertyBlock m_props = new MaterialPropertyBlock();

        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            m_props.m_values = new Dictionary<int, object>(source.m_props.m_values);
        }

        public Shader shader { get; set; }
        public Color color { get { return HasProperty("_Color") ? GetColor("_Color") : Color.white; } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public bool HasProperty(string name) { return m_props.m_values.ContainsKey(Shader.PropertyToID(name)); }
        public void SetColor(string name, Color value) { m_props.SetColor(name, value); }
        public void SetColor(int nameID, Color value) { m_props.SetColor(nameID, value); }
        public Color GetColor(string name) { return m_props.GetColor(Shader.PropertyToID(name)); }
        public void SetFloat(string name, float value) { m_props.SetFloat(name, value); }
        public void SetFloat(int nameID, float value) { m_props.SetFloat(nameID, value); }
        public float GetFloat(string name) { return m_props.GetFloat(Shader.PropertyToID(name)); }
        public void SetTexture(string name, Texture value) { m_props.SetTexture(name, value); }
        public void SetTexture(int nameID, Texture value) { m_props.SetTexture(nameID, value); }
        public Texture GetTexture(string name) { return m_props.GetTexture(Shader.PropertyToID(name)); }
    }
}
