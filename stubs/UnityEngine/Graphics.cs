// Engine stand-in: render targets, the low-level drawing calls and meshes. They keep what is set on
// them (the active target, the viewport, the last material pass) and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, Default = 7 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public struct RenderBuffer
    {
        internal object mOwner;
        internal bool mDepth;

        public override bool Equals(object other) { return other is RenderBuffer b && b.mOwner == mOwner && b.mDepth == mDepth; }
        public override int GetHashCode() { return (mOwner == null ? 0 : mOwner.GetHashCode()) ^ (mDepth ? 1 : 0); }
    }

    public struct LayerMask
    {
        int mMask;

        public int value { get { return mMask; } set { mMask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.mMask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { mMask = intVal }; }
    }

    public sealed class RangeAttribute : PropertyAttribute
    {
        /// <summary>
        /// The bounds are dropped in this stub, unlike Unity, whose RangeAttribute keeps them in
        /// its min and max fields.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    public class RenderTexture : Texture
    {
        static readonly List<RenderTexture> sTemporary = new List<RenderTexture>();

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            this.format = format;
        }

        public static RenderTexture active { get; set; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
        public bool IsCreated { get; private set; }
        public RenderBuffer colorBuffer { get { return new RenderBuffer { mOwner = this }; } }
        public RenderBuffer depthBuffer { get { return new RenderBuffer { mOwner = this, mDepth = true }; } }

        public bool Create() { IsCreated = true; return true; }

        // The temporary textures that are handed out and not yet released.
        public static int temporaryCount { get { return sTemporary.Count; } }

        /// <summary>
        /// Every call makes a new texture, while Unity may hand back a pooled one released earlier.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            var rt = new RenderTexture(width, height, depthBuffer, format);
            rt.Create();
            sTemporary.Add(rt);
            return rt;
        }

        public static void ReleaseTemporary(RenderTexture temp) { sTemporary.Remove(temp); }
    }

    public class Display
    {
        public static Display main { get; } = new Display();

        public int renderingWidth { get { return Screen.width; } }
        public int renderingHeight { get { return Screen.height; } }
        public RenderBuffer colorBuffer { get { return new RenderBuffer { mOwner = this }; } }
        public RenderBuffer depthBuffer { get { return new RenderBuffer { mOwner = this, mDepth = true }; } }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Every format counts as supported here, whereas Unity answers from what the graphics
        /// device can do.
        /// </summary>
        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
    }

    public static class GL
    {
        public const int TRIANGLE_STRIP = 5;

        // The last viewport set, and how many primitives were begun.
        public static Rect viewport { get; private set; }
        public static int primitiveCount { get; private set; }

        public static void Viewport(Rect pixelRect) { viewport = pixelRect; }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth) { }
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void LoadIdentity() { }
        public static void Begin(int mode) { primitiveCount++; }
        public static void End() { }
        public static void TexCoord2(float x, float y) { }
        public static void Vertex3(float x, float y, float z) { }
        /// <summary>
        /// The matrix comes back unchanged, unlike Unity, which adjusts it to the depth range and
        /// orientation of the graphics API.
        /// </summary>
        public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture) { return proj; }
    }

    public static class Graphics
    {
        /// <summary>
        /// Mesh and matrix are ignored and the call only adds one to GL.primitiveCount, while Unity
        /// draws the mesh.
        /// </summary>
        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) { GL.Begin(GL.TRIANGLE_STRIP); }
    }
}
