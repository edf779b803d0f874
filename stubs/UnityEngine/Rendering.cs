// Stand-in for Unity's Sprite, SpriteRenderer, Texture, Material, Font and ParticleSystem (Unity is not on this machine).
namespace UnityEngine
{
    public enum FilterMode { Point, Bilinear, Trilinear }

    public class Texture : Object
    {
        public FilterMode filterMode = FilterMode.Bilinear;
    }

    public class Material : Object
    {
        public Texture mainTexture = new Texture();
    }

    public class Font : Object
    {
        public Material material = new Material();
        public Font(string name) { this.name = name; }
    }

    public class Sprite : Object
    {
        public Bounds bounds { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        /// <summary>
        /// Unlike Unity's Sprite.Create, which cuts a sprite from a texture, this takes only a name
        /// and pixel size and centres the pivot.
        /// </summary>
        public static Sprite Create(string name, float width, float height, float pixelsPerUnit = 100f) =>
            new Sprite
            {
                name = name,
                pixelsPerUnit = pixelsPerUnit,
                pivot = new Vector2(width / 2f, height / 2f),
                bounds = new Bounds(Vector3.zero, new Vector3(width / pixelsPerUnit, height / pixelsPerUnit, 0f)),
            };
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}
