// Stands in for the Unity engine: cameras, textures, PNG encoding, sprites, materials, renderers, colliders, raycasts, animation.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }

    public class Texture : Object
    {
        internal int _width, _height;
        public virtual int width { get => _width; set => _width = value; }
        public virtual int height { get => _height; set => _height = value; }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public int depth { get; set; }

        public RenderTexture(int width, int height, int depth)
        {
            _width = width;
            _height = height;
            this.depth = depth;
        }

        /// <summary>
        /// Create allocates nothing and always reports success, and Release frees nothing, unlike
        /// Unity's GPU-backed render textures.
        /// </summary>
        public bool Create() => true;
        public void Release() { }
    }

    public class Texture2D : Texture
    {
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// The mipChain argument is ignored and no pixel storage is allocated.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            _width = width;
            _height = height;
            format = textureFormat;
        }

        /// <summary>
        /// Pixel reads and Apply do nothing here, so a Texture2D never holds pixel data, unlike
        /// Unity.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public void Reinitialize(int width, int height) { _width = width; _height = height; }

        /// <summary>
        /// Unlike Unity, which encodes the texture's actual pixels, this always yields an all-white
        /// image of the texture's size: RGBA unless the format is RGB24, each row a filter byte of
        /// 0 then 0xFF for every channel, so alpha is fully opaque.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            bool alpha = format != TextureFormat.RGB24;
            int bpp = alpha ? 4 : 3;
            var ms = new MemoryStream();
            ms.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var ihdr = new byte[13];
            BE(ihdr, 0, (uint)_width);
            BE(ihdr, 4, (uint)_height);
            ihdr[8] = 8;
            ihdr[9] = (byte)(alpha ? 6 : 2);
            Chunk(ms, "IHDR", ihdr);
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + _width * bpp];
                Array.Fill(row, (byte)0xFF);
                row[0] = 0;
                for (int y = 0; y < _height; y++) zs.Write(row);
            }
            Chunk(ms, "IDAT", z.ToArray());
            Chunk(ms, "IEND", Array.Empty<byte>());
            return ms.ToArray();
        }

        static void BE(byte[] b, int o, uint v)
        {
            b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            BE(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head);
            s.Write(data);
            uint crc = Crc(0xFFFFFFFFu, head, 4, 4);
            crc = Crc(crc, data, 0, data.Length) ^ 0xFFFFFFFFu;
            var c = new byte[4];
            BE(c, 0, crc);
            s.Write(c);
        }

        static uint[] crcTable;
        static uint Crc(uint crc, byte[] d, int off, int len)
        {
            if (crcTable == null)
            {
                var t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    t[n] = c;
                }
                crcTable = t;
            }
            for (int i = off; i < off + len; i++) crc = crcTable[(crc ^ d[i]) & 0xFF] ^ (crc >> 8);
            return crc;
        }
    }

    public sealed class Sprite : Object
    {
        Sprite() { }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
            => new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> scales = new();

        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }

        public Material(string name) { this.name = name; }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
            foreach (var kv in source.scales) scales[kv.Key] = kv.Value;
        }

        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
        public void SetTextureScale(string name, Vector2 value) => scales[name] = value;
        public Vector2 GetTextureScale(string name) => scales.TryGetValue(name, out var v) ? v : Vector2.one;
    }

    public class Renderer : Component
    {
        Material[] mats = new Material[0];
        bool instanced;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get => mats.Length > 0 ? mats[0] : null;
            set
            {
                if (mats.Length == 0) mats = new Material[1];
                mats[0] = value;
                instanced = false;
            }
        }

        public Material material
        {
            get
            {
                var m = sharedMaterial;
                if (!instanced && m is not null)
                {
                    mats[0] = new Material(m) { name = m.name + " (Instance)" };
                    instanced = true;
                }
                return sharedMaterial;
            }
            set => sharedMaterial = value;
        }

        public Material[] sharedMaterials
        {
            get => (Material[])mats.Clone();
            set { mats = value == null ? new Material[0] : (Material[])value.Clone(); instanced = false; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);

        /// <summary>
        /// Only enabled BoxColliders on active objects are tested, by a slab test in each box's
        /// local space; colliders of any other kind are never hit here, unlike Unity.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float best = float.PositiveInfinity;
            foreach (var c in Engine.components.ToArray())
            {
                if (c is not BoxCollider box || box.destroyed || !box.enabled) continue;
                var go = box.gameObject;
                if ((layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy) continue;
                var t = box.transform;
                Vector3 o = t.InverseTransformPoint(ray.origin), d = t.InverseTransformVector(ray.direction);
                Vector3 half = new Vector3(Math.Abs(box.size.x), Math.Abs(box.size.y), Math.Abs(box.size.z)) * 0.5f;
                Vector3 min = box.center - half, max = box.center + half;
                double tmin = 0, tmax = maxDistance;
                int axis = -1;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    if (Math.Abs(d[i]) < 1e-12)
                    {
                        if (o[i] < min[i] || o[i] > max[i]) miss = true;
                        continue;
                    }
                    double t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > tmin) { tmin = t1; axis = i; }
                    if (t2 < tmax) tmax = t2;
                    if (tmin > tmax) miss = true;
                }
                if (miss || axis < 0 || tmin >= best) continue;
                best = (float)tmin;
                var n = Vector3.zero;
                n[axis] = d[axis] > 0 ? -1f : 1f;
                hitInfo = new RaycastHit { _collider = box, _distance = (float)tmin, _point = ray.GetPoint((float)tmin), _normal = t.TransformDirection(n).normalized };
            }
            return hitInfo._collider is not null;
        }
    }

    public class Camera : Behaviour
    {
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }
        public float fieldOfView { get; set; } = 60f;
        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int renderCount;

        public static Camera main
        {
            get
            {
                foreach (var c in Engine.components)
                    if (c is Camera cam && !cam.destroyed && cam._enabled && cam.gameObject.CompareTag("MainCamera") && cam.gameObject.activeInHierarchy)
                        return cam;
                return null;
            }
        }

        public int pixelWidth => targetTexture is not null ? targetTexture.width : Screen.width;
        public int pixelHeight => targetTexture is not null ? targetTexture.height : Screen.height;
        public float aspect => pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight;

        /// <summary>
        /// Only counts calls in renderCount; nothing is drawn, unlike Unity.
        /// </summary>
        public void Render() => renderCount++;

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float w = pixelWidth, h = pixelHeight;
            float tanHalf = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            var local = new Vector3((2f * pos.x / w - 1f) * tanHalf * aspect, (2f * pos.y / h - 1f) * tanHalf, 1f);
            var t = transform;
            var rot = t.rotation;
            return new Ray(t.position + rot * (local * nearClipPlane), rot * local);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var t = transform;
            var local = Quaternion.Inverse(t.rotation) * (p - t.position);
            float tanHalf = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            if (Math.Abs(local.z) < 1e-6f) return new Vector3(0, 0, local.z);
            float nx = local.x / (local.z * tanHalf * aspect), ny = local.y / (local.z * tanHalf);
            return new Vector3((nx + 1f) * 0.5f * pixelWidth, (ny + 1f) * 0.5f * pixelHeight, local.z);
        }
    }

    public class Animation : Behaviour
    {
        public string clip;
        public string lastPlayed;

        /// <summary>
        /// Always false here, since Play starts no clip, whereas Unity reports whether an animation
        /// is running.
        /// </summary>
        public bool isPlaying => false;
        public bool IsPlaying(string name) => false;

        public bool Play() => Play(clip);

        /// <summary>
        /// Only records the name and prints a line, returning true even for a name with no clip,
        /// whereas Unity plays the clip and returns false when it cannot.
        /// </summary>
        public bool Play(string animation)
        {
            lastPlayed = animation;
            Engine.Out.WriteLine("Animation " + gameObject.name + " Play " + animation);
            return true;
        }

        public void Stop() { }
    }
}
