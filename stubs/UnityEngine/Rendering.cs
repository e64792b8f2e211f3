// Engine stand-in: renderers, materials, shaders, textures, lights and particle systems. They keep what
// is set on them and draw nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Color> sGlobalColors = new Dictionary<string, Color>();
        static readonly Dictionary<string, object> sGlobals = new Dictionary<string, object>();
        static readonly HashSet<string> sKeywords = new HashSet<string>();

        public static void EnableKeyword(string keyword) { sKeywords.Add(keyword); }
        public static void DisableKeyword(string keyword) { sKeywords.Remove(keyword); }
        public static bool IsKeywordEnabled(string keyword) { return sKeywords.Contains(keyword); }
        public static void SetGlobalTexture(string propertyName, Texture tex) { sGlobals[propertyName] = tex; }
        public static void SetGlobalVector(string propertyName, Vector4 vec) { sGlobals[propertyName] = vec; }

        static readonly Dictionary<string, Shader> sShaders = new Dictionary<string, Shader>();

        // One shader object per name, as the player's built-in shaders are.
        public static Shader Find(string name)
        {
            // Any name yields a shader here, made on first request; Unity's Shader.Find returns
            // null when no shader has that name.
            if (!sShaders.TryGetValue(name, out Shader shader)) sShaders[name] = shader = new Shader { name = name };
            return shader;
        }

        public static void WarmupAllShaders() { }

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

    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, ARGB32 = 5 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        // Packs the textures into this one, in rows from the tallest down, growing it by powers of
        // two up to maximumAtlasSize; gives each texture's rect in 0..1 texture space.
        public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize)
        {
            // Textures that do not fit in maximumAtlasSize keep their full size here, so their
            // rects may overlap or run past 1; Unity scales them down to fit.
            int size = 1;
            Rect[] rects;
            while (!TryPack(textures, padding, size, out rects) && size < maximumAtlasSize) size *= 2;
            width = size;
            height = size;
            for (int i = 0; i < rects.Length; i++)
            {
                rects[i] = new Rect(rects[i].x / size, rects[i].y / size, rects[i].width / size, rects[i].height / size);
            }
            return rects;
        }

        static bool TryPack(Texture2D[] textures, int padding, int size, out Rect[] rects)
        {
            rects = new Rect[textures.Length];
            var order = new List<int>();
            for (int i = 0; i < textures.Length; i++) order.Add(i);
            order.Sort((a, b) => textures[b].height.CompareTo(textures[a].height));
            int x = 0, y = 0, row = 0;
            bool fits = true;
            foreach (int i in order)
            {
                int w = textures[i].width, h = textures[i].height;
                if (x + w > size) { x = 0; y += row + padding; row = 0; }
                if (x + w > size || y + h > size) fits = false;
                rects[i] = new Rect(x, y, w, h);
                x += w + padding;
                row = Mathf.Max(row, h);
            }
            return fits;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;

        /// <summary>
        /// The new size applies at once and fullscreen is ignored here; Unity applies the change
        /// when the current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> mColors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> mFloats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector4> mVectors = new Dictionary<string, Vector4>();
        readonly Dictionary<string, Texture> mTextures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Matrix4x4> mMatrices = new Dictionary<string, Matrix4x4>();
        readonly HashSet<string> mKeywords = new HashSet<string>();
        readonly Dictionary<string, Vector2> mOffsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> mScales = new Dictionary<string, Vector2>();

        public Material(Shader shader) { this.shader = shader; }

        /// <summary>
        /// Matrices are not copied here, while Unity's copy takes all properties of the source
        /// material.
        /// </summary>
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var p in source.mColors) mColors[p.Key] = p.Value;
            foreach (var p in source.mFloats) mFloats[p.Key] = p.Value;
            foreach (var p in source.mVectors) mVectors[p.Key] = p.Value;
            foreach (var p in source.mTextures) mTextures[p.Key] = p.Value;
            foreach (var p in source.mOffsets) mOffsets[p.Key] = p.Value;
            foreach (var p in source.mScales) mScales[p.Key] = p.Value;
        }

        public Shader shader { get; set; }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public float GetFloat(string propertyName) { return mFloats.TryGetValue(propertyName, out float f) ? f : 0f; }
        public void SetFloat(string propertyName, float value) { mFloats[propertyName] = value; }
        public Vector4 GetVector(string propertyName) { return mVectors.TryGetValue(propertyName, out Vector4 v) ? v : Vector4.zero; }
        public void SetVector(string propertyName, Vector4 vector) { mVectors[propertyName] = vector; }

        public Color GetColor(string propertyName) { return mColors.TryGetValue(propertyName, out Color c) ? c : new Color(0f, 0f, 0f, 0f); }
        public void SetColor(string propertyName, Color color) { mColors[propertyName] = color; }

        public Texture GetTexture(string propertyName) { return mTextures.TryGetValue(propertyName, out Texture t) ? t : null; }
        public void SetTexture(string propertyName, Texture texture) { mTextures[propertyName] = texture; }
        public Matrix4x4 GetMatrix(string propertyName) { return mMatrices.TryGetValue(propertyName, out Matrix4x4 m) ? m : Matrix4x4.identity; }
        public void SetMatrix(string propertyName, Matrix4x4 matrix) { mMatrices[propertyName] = matrix; }
        public void EnableKeyword(string keyword) { mKeywords.Add(keyword); }
        public bool IsKeywordEnabled(string keyword) { return mKeywords.Contains(keyword); }

        // The pass that drawing will use; nothing is drawn here.
        public int passCount { get; private set; }
        /// <summary>
        /// Only counts calls, which is the number passCount gives, and always returns true; in
        /// Unity passCount is the number of passes in the shader, and SetPass activates the pass.
        /// </summary>
        public bool SetPass(int pass) { passCount++; return true; }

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

        public Material[] sharedMaterials
        {
            // Keeps one material: the getter gives a one-element array and the setter keeps only
            // the first element, while a Unity renderer holds one material per submesh.
            get { return new[] { mMaterial }; }
            set { sharedMaterial = value.Length > 0 ? value[0] : null; }
        }

        public int lightmapIndex { get; set; } = -1;
        public Vector4 lightmapTilingOffset { get; set; }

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
            set { mMaterial = value == null ? null : new Material(value) { name = value.name + " (Instance)" }; mInstanced = true; }
        }
    }

    public class LineRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public static Camera current { get; internal set; }

        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }
        public RenderBuffer targetColorBuffer { get; private set; }
        public RenderBuffer targetDepthBuffer { get; private set; }
        public int renderCount { get; private set; }

        public void SetTargetBuffers(RenderBuffer colorBuffer, RenderBuffer depthBuffer)
        {
            targetColorBuffer = colorBuffer;
            targetDepthBuffer = depthBuffer;
        }

        /// <summary>
        /// Copies less than Unity's CopyFrom, which takes all camera settings; the clip planes,
        /// targetTexture and target buffers stay as they are here.
        /// </summary>
        public void CopyFrom(Camera other)
        {
            orthographic = other.orthographic;
            orthographicSize = other.orthographicSize;
            fieldOfView = other.fieldOfView;
            backgroundColor = other.backgroundColor;
            clearFlags = other.clearFlags;
            cullingMask = other.cullingMask;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
        }

        /// <summary>
        /// Only counts the call; Unity renders the camera with the replacement shader.
        /// </summary>
        public void RenderWithShader(Shader shader, string replacementTag) { renderCount++; }

        public float farClipPlane { get; set; } = 1000f;

        public Matrix4x4 projectionMatrix
        {
            get
            {
                return orthographic ? Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane)
                    : Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
            }
        }

        // Camera space looks down -z, as the engine's does.
        public Matrix4x4 cameraToWorldMatrix { get { return transform.localToWorldMatrix * Matrix4x4.Scale(new Vector3(1f, 1f, -1f)); } }
        public Matrix4x4 worldToCameraMatrix { get { return cameraToWorldMatrix.inverse; } }

        // A frame of this camera: its behaviours get OnPreRender and OnPostRender; nothing is drawn.
        internal void Render()
        {
            current = this;
            renderCount++;
            foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>()) if (mb.isActiveAndEnabled) mb.Invoke("OnPreRender", null, false);
            // Every enabled renderer in the scene gets OnWillRenderObject here, whatever the
            // culling mask; Unity calls it only for objects the camera sees.
            foreach (Object r in FindObjectsOfType(typeof(Renderer)))
            {
                if (!((Renderer)r).enabled) continue;
                foreach (MonoBehaviour mb in ((Renderer)r).GetComponents<MonoBehaviour>()) if (mb.isActiveAndEnabled) mb.Invoke("OnWillRenderObject", null, false);
            }
            foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>()) if (mb.isActiveAndEnabled) mb.Invoke("OnPostRender", null, false);
            current = null;
        }

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        /// <summary>
        /// The screen size even when targetTexture is set; Unity uses the camera's viewport on its
        /// target.
        /// </summary>
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return (float)pixelWidth / pixelHeight; } }

        // Screen pixels to world space; z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 v = ScreenToViewportPoint(position);
            float halfHeight = orthographic ? orthographicSize : position.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return transform.TransformPoint(new Vector3((v.x * 2f - 1f) * halfHeight * aspect, (v.y * 2f - 1f) * halfHeight, position.z));
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position);
            float halfHeight = orthographic ? orthographicSize : local.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3((local.x / (halfHeight * aspect) + 1f) * 0.5f, (local.y / halfHeight + 1f) * 0.5f, local.z);
        }
    }

    // The scene's light probes: their positions and, for each, 27 spherical harmonics coefficients
    // (9 for each of red, green and blue, interleaved).
    public class LightProbes : Object
    {
        public Vector3[] positions = new Vector3[0];
        public float[] coefficients = new float[0];
        public int count { get { return positions.Length; } }
    }

    public static class LightmapSettings
    {
        public static LightProbes lightProbes { get; set; }
    }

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
        /// <summary>
        /// Mirrors the play state here; Unity's stays true after Stop while emitted particles are
        /// still alive.
        /// </summary>
        public bool IsAlive() { return mPlaying; }
    }
}
