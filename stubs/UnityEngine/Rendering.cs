// Engine stand-in: renderers, materials, shaders, textures, lights and particle systems. They keep what
// is set on them and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Color> sGlobalColors = new Dictionary<string, Color>();

        public static Shader Find(string name) { return new Shader { name = name }; }

        public static void SetGlobalColor(string propertyName, Color color) { sGlobalColors[propertyName] = color; }
        public static Color GetGlobalColor(string propertyName)
        {
            return sGlobalColors.TryGetValue(propertyName, out Color c) ? c : new Color(0f, 0f, 0f, 0f);
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> mColors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector2> mOffsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> mScales = new Dictionary<string, Vector2>();

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var p in source.mColors) mColors[p.Key] = p.Value;
            foreach (var p in source.mOffsets) mOffsets[p.Key] = p.Value;
            foreach (var p in source.mScales) mScales[p.Key] = p.Value;
        }

        public Shader shader { get; set; }

        public Color GetColor(string propertyName) { return mColors.TryGetValue(propertyName, out Color c) ? c : new Color(0f, 0f, 0f, 0f); }
        public void SetColor(string propertyName, Color color) { mColors[propertyName] = color; }

        public Vector2 GetTextureOffset(string propertyName) { return mOffsets.TryGetValue(propertyName, out Vector2 v) ? v : Vector2.zero; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { mOffsets[propertyName] = offset; }
        public Vector2 GetTextureScale(string propertyName) { return mScales.TryGetValue(propertyName, out Vector2 v) ? v : Vector2.one; }
        public void SetTextureScale(string propertyName, Vector2 scale) { mScales[propertyName] = scale; }
    }

    public class Renderer : Component
    {
        Material mMaterial;
        bool mInstanced;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get { return mMaterial; }
            set { mMaterial = value; mInstanced = false; }
        }

        // The first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!mInstanced)
                {
                    mMaterial = mMaterial == null ? new Material(Shader.Find("Diffuse")) : new Material(mMaterial) { name = mMaterial.name + " (Instance)" };
                    mInstanced = true;
                }
                return mMaterial;
            }
            set { mMaterial = value; mInstanced = true; }
        }
    }

    public class LineRenderer : Renderer { }

    public class Camera : Behaviour { }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
    }

    public class ParticleSystem : Component
    {
        bool mPlaying = true;

        public bool isPlaying { get { return mPlaying; } }
        public void Play() { mPlaying = true; }
        public void Stop() { mPlaying = false; }
        public bool IsAlive() { return mPlaying; }
    }
}
