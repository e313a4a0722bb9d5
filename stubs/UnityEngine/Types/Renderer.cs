// Stand-in for UnityEngine.Renderer, SpriteRenderer, MeshRenderer, LineRenderer and TextMesh: they keep what is drawn; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        bool m_enabled = true;
        Material m_material;
        MaterialPropertyBlock m_block = new MaterialPropertyBlock();

        public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
        public Material material
        {
            get { if (m_material == null) m_material = new Material(); return m_material; }
            set { m_material = value; }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            m_block.m_values = new Dictionary<int, object>(properties.m_values);
        }

        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            dest.m_values = new Dictionary<int, object>(m_block.m_values);
        }
    }

    public class SpriteRenderer : Renderer
    {
        Color m_color = Color.white;

        public Sprite sprite { get; set; }
        public Color color { get { return m_color; } set { m_color = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        /// <summary>
        /// These three setters ignore their arguments and store nothing; Unity's LineRenderer keeps
        /// the positions, colours and widths it is given.
        /// </summary>
        public void SetPosition(int index, Vector3 position) { }
        public void SetColors(Color start, Color end) { }
        public void SetWidth(float start, float end) { }
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
    }
}
