// Stands in for Unity's engine: the assets (Texture2D with a real PNG encoder, Sprite, AudioClip)
// and the built-in components the scripts use (AudioSource, ParticleSystem, Animator, Canvas,
// BoxCollider). There are no clips to play and no particles to draw, only their timing.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        readonly byte[] _pixels;
        static Texture2D _white;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            _pixels = new byte[width * height * 4];
        }

        public static Texture2D whiteTexture
        {
            get
            {
                if (_white == null)
                {
                    _white = new Texture2D(4, 4);
                    Array.Fill(_white._pixels, (byte)255);
                }
                return _white;
            }
        }

        public byte[] EncodeToPNG()
        {
            // Texture rows run bottom up, PNG rows top down; each PNG row starts with filter 0.
            int stride = width * 4;
            var raw = new byte[height * (stride + 1)];
            for (int row = 0; row < height; row++)
            {
                Array.Copy(_pixels, (height - 1 - row) * stride, raw, row * (stride + 1) + 1, stride);
            }
            var compressed = new MemoryStream();
            using (var zlib = new ZLibStream(compressed, CompressionLevel.Fastest, true))
            {
                zlib.Write(raw, 0, raw.Length);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            WriteInt(header, 0, width);
            WriteInt(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteInt(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        static void WriteChunk(Stream png, string type, byte[] data)
        {
            var body = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
            data.CopyTo(body, 4);
            var number = new byte[4];
            WriteInt(number, 0, data.Length);
            png.Write(number);
            png.Write(body);
            WriteInt(number, 0, (int)Crc32(body));
            png.Write(number);
        }

        static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            return ~crc;
        }
    }

    public sealed class Sprite : Object
    {
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { rect = rect };
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public sealed class AudioSource : MonoBehaviour
    {
        bool _playing;
        float _start;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public float spatialBlend { get; set; }

        /// Plays from Play (or after PlayDelayed's delay) until the clip has run, unless it loops.
        public bool isPlaying => _playing && clip != null && Time.time >= _start && (loop || Time.time < _start + clip.length);

        public void Play() => PlayDelayed(0f);

        public void PlayDelayed(float delay)
        {
            _playing = true;
            _start = Time.time + delay;
        }

        public void Stop() => _playing = false;
    }

    public sealed class ParticleSystem : MonoBehaviour
    {
        const float Duration = 1f;
        float _end;

        /// Alive, with particles, for a short time each time its object becomes active.
        internal override void OnActivated() => _end = Time.time + Duration;

        public bool IsAlive() => Time.time < _end;

        public int particleCount => IsAlive() ? 1 : 0;

        public void Stop() => _end = 0f;
    }

    /// There are no clips, so a cross-fade ends at once and every state's length is 0.
    public sealed class Animator : MonoBehaviour
    {
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer)
        {
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();
    }

    public struct AnimatorStateInfo
    {
        public float length => 0f;
    }

    public sealed class Canvas : MonoBehaviour
    {
    }

    public sealed class BoxCollider : Component
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }
}
