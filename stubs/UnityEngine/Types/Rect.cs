// Stand-in for UnityEngine.Rect, Ray, RaycastHit and Physics: 2D rectangles and rays; no physics world, so a raycast hits nothing.
namespace UnityEngine
{
    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }

        public float xMin { get { return Mathf.Min(x, x + width); } }
        public float xMax { get { return Mathf.Max(x, x + width); } }
        public float yMin { get { return Mathf.Min(y, y + height); } }
        public float yMax { get { return Mathf.Max(y, y + height); } }

        public override string ToString() { return Fmt.Join("(x:", "F2", new float[] { x, y, width, height }); }
    }

    public struct Ray
    {
        /// <summary>
        /// Both arguments are ignored here; Unity's Ray keeps the origin and the normalized
        /// direction.
        /// </summary>
        public Ray(Vector3 origin, Vector3 direction) { }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
    }
}
