// Stand-in for Unity's rendering, audio and camera classes (Renderer, SpriteRenderer, LineRenderer, TrailRenderer,
// Material, Sprite, AudioClip, Texture2D, AudioSource, ParticleSystem, Camera, Gizmos): nothing is drawn or heard.
// Sounds and particles only "play" for their length; Texture2D.EncodeToPNG writes a real PNG of its blank pixels.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }

        // Each renderer gets its own material on first access (a clone makes its own).
        [System.NonSerialized] Material ownMaterial;
        public Material material
        {
            get { return ownMaterial ?? (ownMaterial = new Material()); }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class LineRenderer : Renderer
    {
        // Never changed in place: a clone may share the array with its original.
        Vector3[] positions = { new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 1f) };

        // As in Unity, sets at most positionCount points.
        public void SetPositions(Vector3[] points)
        {
            Vector3[] copy = (Vector3[])positions.Clone();
            System.Array.Copy(points, copy, Mathf.Min(points.Length, copy.Length));
            positions = copy;
        }

        public Vector3 GetPosition(int index) => positions[index];
    }

    public class TrailRenderer : Renderer { }

    public class Material : Object
    {
        public Color color = Color.white;
        Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Material() { }

        public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
    }

    // A blank placeholder picture with a name.
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public AudioClip(string name, float length = 0.5f)
        {
            this.name = name;
            this.length = length;
        }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        readonly bool alpha;
        readonly byte[] pixels; // rows bottom-up, 3 or 4 bytes a pixel (RGB or RGBA), all zero: black

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            alpha = format != TextureFormat.RGB24;
            pixels = new byte[width * height * (alpha ? 4 : 3)];
        }

        // Nothing is drawn, so the screen is black and the pixels stay as they are.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            int stride = width * (alpha ? 4 : 3);
            MemoryStream compressed = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                for (int y = height - 1; y >= 0; y--) // PNG rows go top-down
                {
                    zlib.WriteByte(0); // filter: none
                    zlib.Write(pixels, y * stride, stride);
                }
            }

            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            byte[] header = new byte[13];
            PutBigEndian(header, 0, (uint)width);
            PutBigEndian(header, 4, (uint)height);
            header[8] = 8; // bits per sample
            header[9] = (byte)(alpha ? 6 : 2); // colour type: RGBA or RGB
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteChunk(Stream output, string type, byte[] data)
        {
            byte[] chunk = new byte[data.Length + 12];
            PutBigEndian(chunk, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++)
                chunk[4 + i] = (byte)type[i];
            data.CopyTo(chunk, 8);
            PutBigEndian(chunk, 8 + data.Length, Crc32(chunk, 4, data.Length + 4));
            output.Write(chunk);
        }

        static void PutBigEndian(byte[] buffer, int at, uint value)
        {
            buffer[at] = (byte)(value >> 24);
            buffer[at + 1] = (byte)(value >> 16);
            buffer[at + 2] = (byte)(value >> 8);
            buffer[at + 3] = (byte)value;
        }

        static uint[] crcTable;

        static uint Crc32(byte[] buffer, int start, int count)
        {
            if (crcTable == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
                crcTable = table;
            }
            uint crc = 0xFFFFFFFFu;
            for (int i = start; i < start + count; i++)
                crc = crcTable[(crc ^ buffer[i]) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }
    }

    // Plays silently: isPlaying holds for the clip's length in real time (or until Stop, when looping).
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }

        [System.NonSerialized] bool playing;
        [System.NonSerialized] float playingUntil;

        public bool isPlaying => playing && isActiveAndEnabled && (loop || Time.realtimeSinceStartup < playingUntil);

        public void Play()
        {
            if (!isActiveAndEnabled || clip == null)
                return;
            playing = true;
            playingUntil = Time.realtimeSinceStartup + clip.length;
        }

        public void Stop() { playing = false; }
    }

    // Plays for duration seconds of scaled game time.
    public class ParticleSystem : Component
    {
        public float duration = 1f;

        [System.NonSerialized] bool playing;
        [System.NonSerialized] float playingUntil;

        public bool isPlaying => playing && Time.time < playingUntil;

        public void Play()
        {
            playing = true;
            playingUntil = Time.time + duration;
        }
    }

    // An orthographic camera without rotation: maps screen pixels inside its pixel rectangle to the world.
    public class Camera : Behaviour
    {
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;

        public static Camera main
        {
            get
            {
                foreach (Camera camera in Engine.Components<Camera>())
                    if (camera.CompareTag("MainCamera"))
                        return camera;
                return null;
            }
        }

        Rect pixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
        }

        // World units per screen pixel: the pixel rectangle's height is 2 * orthographicSize.
        float UnitsPerPixel
        {
            get { return 2f * orthographicSize / pixelRect.height; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect pixels = pixelRect;
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (position.x - pixels.x - pixels.width / 2f) * UnitsPerPixel,
                centre.y + (position.y - pixels.y - pixels.height / 2f) * UnitsPerPixel,
                centre.z + position.z);
        }
    }

    // Editor drawing aids: they do nothing.
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
