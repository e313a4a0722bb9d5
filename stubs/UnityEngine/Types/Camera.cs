// Stand-in for UnityEngine.Camera: screen and world map 1:1 (z kept); the viewport is the screen scaled to 0..1.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        float m_orthographicSize = 5f;

        // The first enabled camera tagged "MainCamera", else the first enabled camera.
        public static Camera main
        {
            // Unlike Unity, which gives null when no enabled camera carries the MainCamera tag,
            // this falls back to an untagged camera.
            get
            {
                Camera first = null;
                foreach (Camera c in FindObjectsOfType<Camera>())
                {
                    if (c.CompareTag("MainCamera")) return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        public float orthographicSize { get { return m_orthographicSize; } set { m_orthographicSize = value; } }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
        public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
        public Vector3 ViewportToScreenPoint(Vector3 p) { return new Vector3(p.x * Screen.width, p.y * Screen.height, p.z); }
        public Vector3 WorldToViewportPoint(Vector3 position) { return ScreenToViewportPoint(WorldToScreenPoint(position)); }
        public Vector3 ViewportToWorldPoint(Vector3 position) { return ScreenToWorldPoint(ViewportToScreenPoint(position)); }
        public Ray ScreenPointToRay(Vector3 position) { return new Ray(new Vector3(position.x, position.y, transform.position.z), Vector3.forward); }
    }
}
