// Stand-in for Unity's Camera (orthographic, 2D) (Unity is not on this machine).
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main => World.Enabled<Camera>().FirstOrDefault(c => c.gameObject.CompareTag("MainCamera"));
        public static Camera current { get; internal set; }
        public float orthographicSize = 5;
        /// <summary>
        /// This is always the full screen size here, whereas Unity's pixel size follows the
        /// camera's viewport rect.
        /// </summary>
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        float UnitsPerPixel => 2 * orthographicSize / pixelHeight;
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - pixelWidth / 2f) * UnitsPerPixel, c.y + (p.y - pixelHeight / 2f) * UnitsPerPixel, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + pixelWidth / 2f, (p.y - c.y) / UnitsPerPixel + pixelHeight / 2f, p.z - c.z);
        }
    }
}
