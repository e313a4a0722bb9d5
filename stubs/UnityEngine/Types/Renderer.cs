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
        public bool isVisible { get { return m_enabled && gameObject.activeInHierarchy; } }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; }
        public Material sharedMaterial { get { return m_material; } set { m_material = value; } }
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
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] m_positions = new Vector3[2];

        public Color startColor { get; set; }
        public Color endColor { get; set; }
        public float startWidth { get; set; }
        public float endWidth { get; set; }

        public int positionCount
        {
            get { return m_positions.Length; }
            set { System.Array.Resize(ref m_positions, value); }
        }

        public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_positions[index]; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
    }

    public class TextMesh : Component
    {
        Color m_color = Color.white;

        public string text { get; set; }
        public Color color { get { return m_color; } set { m_color = value; } }
    }
}
