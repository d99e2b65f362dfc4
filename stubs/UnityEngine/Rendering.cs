// Stand-in for UnityEngine rendering types (Unity engine): data holders that keep what is set on them; nothing is drawn.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine;

public partial class MaterialPropertyBlock
{
    // Colours, vectors and floats share one store, as in Unity; unset properties read as zero.
    readonly Dictionary<string, Vector4> m_Values = new Dictionary<string, Vector4>();

    public void Clear() => m_Values.Clear();
    public void SetColor(string name, Color value) => m_Values[name] = value;
    public void SetVector(string name, Vector4 value) => m_Values[name] = value;
    public void SetFloat(string name, float value) => m_Values[name] = new Vector4(value, 0, 0, 0);
    public Color GetColor(string name) => GetVector(name);
    public Vector4 GetVector(string name) => m_Values.TryGetValue(name, out Vector4 v) ? v : new Vector4(0, 0, 0, 0);
    public float GetFloat(string name) => GetVector(name).x;

    internal void CopyFrom(MaterialPropertyBlock other)
    {
        foreach (var kv in other.m_Values) m_Values[kv.Key] = kv.Value;
    }
}

public partial class Material : Object
{
    readonly MaterialPropertyBlock m_Props = new MaterialPropertyBlock();

    internal Material() { }

    public void SetColor(string name, Color value) => m_Props.SetColor(name, value);
    public void SetFloat(string name, float value) => m_Props.SetFloat(name, value);
    public float GetFloat(string name) => m_Props.GetFloat(name);
}

public partial class Renderer : Component
{
    Material[] m_Materials = new Material[0];
    // Property blocks by material index; -1 is the whole-renderer block.
    readonly Dictionary<int, MaterialPropertyBlock> m_Blocks = new Dictionary<int, MaterialPropertyBlock>();

    public bool enabled { get; set; } = true;

    public Material sharedMaterial
    {
        get => m_Materials.Length > 0 ? m_Materials[0] : null;
        set
        {
            if (m_Materials.Length == 0) m_Materials = new Material[1];
            m_Materials[0] = value;
        }
    }

    public Material[] sharedMaterials
    {
        get => (Material[])m_Materials.Clone();
        set => m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
    }

    public Material material { set => sharedMaterial = value; }

    public void SetPropertyBlock(MaterialPropertyBlock properties) => SetPropertyBlock(properties, -1);
    public void GetPropertyBlock(MaterialPropertyBlock properties) => GetPropertyBlock(properties, -1);

    public void SetPropertyBlock(MaterialPropertyBlock properties, int materialIndex)
    {
        var copy = new MaterialPropertyBlock();
        if (properties != null) copy.CopyFrom(properties);
        m_Blocks[materialIndex] = copy;
    }

    public void GetPropertyBlock(MaterialPropertyBlock properties, int materialIndex)
    {
        properties.Clear();
        if (m_Blocks.TryGetValue(materialIndex, out var block)) properties.CopyFrom(block);
    }
}

public partial class MeshRenderer : Renderer { }

public partial class SpriteRenderer : Renderer
{
    public Color color { get; set; } = Color.white;
}

public partial class LineRenderer : Renderer
{
    Vector3[] m_Positions = new Vector3[0];

    public bool loop { get; set; }
    public int positionCount { get => m_Positions.Length; set => Array.Resize(ref m_Positions, Math.Max(0, value)); }

    // Sets the first positionCount points; the count is not changed (Unity's rule).
    public void SetPositions(Vector3[] positions) =>
        Array.Copy(positions, m_Positions, Math.Min(positions.Length, m_Positions.Length));
}

public partial class TrailRenderer : Renderer
{
    Gradient m_Gradient = new Gradient();

    // Copied in and out, as in Unity.
    public Gradient colorGradient { get => m_Gradient.Copy(); set => m_Gradient = (value ?? new Gradient()).Copy(); }

    // No trail points are kept, so there is nothing to remove.
    public void Clear() { }
}

public partial class ParticleSystem : Component
{
    MinMaxGradient m_StartColor = Color.white;

    public MainModule main => new MainModule(this);

    // No particles are simulated.
    public void Play(bool withChildren = true) { }
    public void Stop(bool withChildren = true) { }

    // A proxy: setting through a copy writes to its particle system (as in Unity).
    public struct MainModule
    {
        readonly ParticleSystem m_System;

        internal MainModule(ParticleSystem system) { m_System = system; }

        public MinMaxGradient startColor { get => m_System.m_StartColor; set => m_System.m_StartColor = value; }
    }

    public struct MinMaxGradient
    {
        public Color color { get; set; }

        public MinMaxGradient(Color color) { this.color = color; }

        public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
    }
}

public struct GradientColorKey
{
    public Color color;
    public float time;

    public GradientColorKey(Color col, float time) { color = col; this.time = time; }
}

public partial class Gradient
{
    GradientColorKey[] m_Colors = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };

    // Keys are kept sorted by time and copied in and out.
    public GradientColorKey[] colorKeys
    {
        get => (GradientColorKey[])m_Colors.Clone();
        set { m_Colors = (GradientColorKey[])value.Clone(); Array.Sort(m_Colors, (a, b) => a.time.CompareTo(b.time)); }
    }

    internal Gradient Copy() => new Gradient { m_Colors = m_Colors };
}

[Flags]
public enum DepthTextureMode { Depth = 1 }

public partial class Camera : Behaviour
{
    public DepthTextureMode depthTextureMode { get; set; }
    public bool orthographic { get; set; }
    public float orthographicSize { get; set; } = 5f;
    public float fieldOfView { get; set; } = 60f;
    public float aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;

    // The first enabled camera tagged "MainCamera", else the first enabled camera.
    public static Camera main
    {
        get
        {
            Camera first = null;
            foreach (Camera c in FindObjectsOfType<Camera>())
            {
                if (!c.enabled) continue;
                if (c.tag == "MainCamera") return c;
                if (first == null) first = c;
            }
            return first;
        }
    }

    // z is the distance in front of the camera along its forward axis.
    public Vector3 ViewportToWorldPoint(Vector3 position)
    {
        float halfHeight = orthographic ? orthographicSize : position.z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        Transform t = transform;
        return t.position + t.forward * position.z
            + t.right * ((position.x - 0.5f) * 2f * halfHeight * aspect)
            + t.up * ((position.y - 0.5f) * 2f * halfHeight);
    }
}

public partial class Canvas : Behaviour
{
    public Camera worldCamera { get; set; }
}

public partial class CanvasGroup : Behaviour
{
    public float alpha { get; set; } = 1f;
    public bool blocksRaycasts { get; set; } = true;
}

public partial class Mesh : Object
{
    Vector3[] m_Vertices = new Vector3[0];

    public Vector3[] vertices
    {
        get => (Vector3[])m_Vertices.Clone();
        set => m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone();
    }

    // Concatenates the instances' vertices, each moved by its matrix.
    public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
    {
        var all = new List<Vector3>();
        foreach (CombineInstance ci in combine)
            if (ci.mesh != null)
                foreach (Vector3 v in ci.mesh.m_Vertices) all.Add(useMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
        m_Vertices = all.ToArray();
    }
}

public struct CombineInstance
{
    public Mesh mesh { get; set; }
    public Matrix4x4 transform { get; set; }
}

public partial class MeshFilter : Component
{
    Mesh m_Mesh;
    bool m_Owned;

    public Mesh sharedMesh { get => m_Mesh; set { m_Mesh = value; m_Owned = false; } }

    // Like Unity: reading mesh gives an own copy of a shared mesh (a new one if none).
    public Mesh mesh
    {
        get
        {
            if (!m_Owned || m_Mesh == null)
            {
                m_Mesh = m_Mesh == null ? new Mesh() : new Mesh { name = m_Mesh.name + " Instance", vertices = m_Mesh.vertices };
                m_Owned = true;
            }
            return m_Mesh;
        }
        set { m_Mesh = value; m_Owned = true; }
    }
}

public partial class Texture : Object
{
    public int width { get; protected set; }
    public int height { get; protected set; }
}

public partial class Texture2D : Texture
{
    Color[] m_Pixels;

    internal Texture2D() : this(0, 0) { }

    public Texture2D(int width, int height)
    {
        this.width = width;
        this.height = height;
        m_Pixels = new Color[width * height];
    }

    // Rows from the bottom, as in Unity.
    public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
    {
        var block = new Color[blockWidth * blockHeight];
        for (int j = 0; j < blockHeight; j++)
            Array.Copy(m_Pixels, (y + j) * width + x, block, j * blockWidth, blockWidth);
        return block;
    }

    public void SetPixels(Color[] colors) => Array.Copy(colors, m_Pixels, m_Pixels.Length);

    // An 8-bit RGBA PNG of the pixels (a 0-sized texture gives 1x1).
    public byte[] EncodeToPNG()
    {
        int w = Math.Max(width, 1), h = Math.Max(height, 1), k = 0;
        var raw = new byte[(w * 4 + 1) * h];
        for (int y = h - 1; y >= 0; y--)
        {
            raw[k++] = 0;
            for (int x = 0; x < w; x++)
            {
                Color32 c = x < width && y < height ? m_Pixels[y * width + x] : new Color(0, 0, 0, 0);
                raw[k++] = c.r; raw[k++] = c.g; raw[k++] = c.b; raw[k++] = c.a;
            }
        }
        var z = new MemoryStream();
        using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
        var png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
        var header = new byte[13];
        BinaryPrimitives.WriteInt32BigEndian(header, w);
        BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), h);
        header[8] = 8;
        header[9] = 6;
        Chunk(png, "IHDR", header);
        Chunk(png, "IDAT", z.ToArray());
        Chunk(png, "IEND", new byte[0]);
        return png.ToArray();
    }

    // Length, type, data, CRC-32 of type and data.
    static void Chunk(Stream s, string type, byte[] data)
    {
        var body = new byte[4 + data.Length];
        for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
        data.CopyTo(body, 4);
        uint crc = 0xFFFFFFFF;
        foreach (byte b in body)
        {
            crc ^= b;
            for (int i = 0; i < 8; i++) crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1));
        }
        var n = new byte[8];
        BinaryPrimitives.WriteInt32BigEndian(n, data.Length);
        BinaryPrimitives.WriteUInt32BigEndian(n.AsSpan(4), ~crc);
        s.Write(n, 0, 4);
        s.Write(body, 0, body.Length);
        s.Write(n, 4, 4);
    }
}

public partial class RenderTexture : Texture
{
    public RenderTexture(int width, int height, int depth)
    {
        this.width = width;
        this.height = height;
    }
}

public partial class Sprite : Object
{
    public Texture2D texture { get; internal set; }
}

public static partial class Graphics
{
    // Nothing is drawn, so a blit has nothing to copy.
    public static void Blit(Texture source, RenderTexture dest, Material mat) { }
}

public static partial class ScreenCapture
{
    // Writes a blank PNG of the screen's size; a relative path is taken from the current directory.
    public static void CaptureScreenshot(string filename)
    {
        string path = Path.GetFullPath(filename);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, CaptureScreenshotAsTexture().EncodeToPNG());
    }

    public static Texture2D CaptureScreenshotAsTexture() => new Texture2D(Screen.width, Screen.height);
}
