// Stand-in for the Unity engine (UnityEngine, UnityEngine.Audio): textures, sprites, the camera,
// audio clips and sources, and the microphone. Nothing is drawn or heard: a texture keeps its size,
// a PNG it encodes is blank, the one camera gives blank frames, AudioSource.Play prints the clip's
// name (the speaker's stand-in) and plays for the clip's length, and the microphone records from
// the WAV file that APP_MICROPHONE_WAV names (silence without one).
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}

namespace UnityEngine
{
    public enum FilterMode { Trilinear }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
        public FilterMode filterMode { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Takes the image's size from its PNG header.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data.Length < 24) return false;
            width = BigEndian(data, 16);
            height = BigEndian(data, 20);
            return true;
        }

        /// <summary>The screen is blank, so nothing is read.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        /// <summary>A valid greyscale PNG of this size, all black.</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new byte[(width + 1) * height];
            byte[] pixels;
            using (var packed = new MemoryStream())
            {
                using (var z = new ZLibStream(packed, CompressionLevel.Optimal)) z.Write(raw, 0, raw.Length);
                pixels = packed.ToArray();
            }
            var header = new byte[13];
            WriteBigEndian(header, 0, width);
            WriteBigEndian(header, 4, height);
            header[8] = 8;
            using var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", pixels);
            Chunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        private static void Chunk(Stream png, string type, byte[] data)
        {
            var body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            var number = new byte[4];
            WriteBigEndian(number, 0, data.Length);
            png.Write(number);
            png.Write(body);
            WriteBigEndian(number, 0, (int)Crc32(body));
            png.Write(number);
        }

        private static uint Crc32(byte[] data)
        {
            var crc = 0xFFFFFFFFu;
            foreach (var b in data)
            {
                crc ^= b;
                for (var k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            }
            return ~crc;
        }

        internal static int BigEndian(byte[] d, int i) => d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3];

        private static void WriteBigEndian(byte[] d, int i, int v)
        {
            d[i] = (byte)(v >> 24); d[i + 1] = (byte)(v >> 16); d[i + 2] = (byte)(v >> 8); d[i + 3] = (byte)v;
        }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = texture.name };
    }

    public struct WebCamDevice
    {
        public string name { get; internal set; }
        public bool isFrontFacing { get; internal set; }
    }

    /// <summary>One stand-in camera giving blank frames of 640x480 once it plays.</summary>
    public class WebCamTexture : Texture
    {
        public static WebCamDevice[] devices => new[] { new WebCamDevice { name = "Camera" } };

        public WebCamTexture(string deviceName) { this.deviceName = deviceName; }

        public string deviceName { get; }
        public bool isPlaying { get; private set; }
        public int videoRotationAngle => 0;
        public override int width => isPlaying ? 640 : 16;
        public override int height => isPlaying ? 480 : 16;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AudioClip : Object
    {
        private float[] _data;

        /// <summary>The Resources path it was loaded from, printed when it plays.</summary>
        internal string Origin;

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency == 0 ? 0 : (float)samples / frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, _data = new float[lengthSamples * channels] };

        public bool SetData(float[] data, int offsetSamples)
        {
            Array.Copy(data, 0, _data, offsetSamples * channels, Math.Min(data.Length, _data.Length - offsetSamples * channels));
            return true;
        }

        public bool GetData(float[] data, int offsetSamples)
        {
            Array.Copy(_data, offsetSamples * channels, data, 0, Math.Min(data.Length, _data.Length - offsetSamples * channels));
            return true;
        }

        /// <summary>A clip from a PCM (16-bit) or float (32-bit) WAV file's header and data.</summary>
        internal static AudioClip FromWav(string name, byte[] wav)
        {
            int channels = 1, rate = 44100, bits = 16, at = 12;
            float[] data = Array.Empty<float>();
            while (at + 8 <= wav.Length)
            {
                var id = System.Text.Encoding.ASCII.GetString(wav, at, 4);
                var size = BitConverter.ToInt32(wav, at + 4);
                var body = at + 8;
                if (id == "fmt ")
                {
                    channels = BitConverter.ToInt16(wav, body + 2);
                    rate = BitConverter.ToInt32(wav, body + 4);
                    bits = BitConverter.ToInt16(wav, body + 14);
                }
                else if (id == "data")
                {
                    size = Math.Min(size, wav.Length - body);
                    data = bits == 32
                        ? Enumerable.Range(0, size / 4).Select(i => BitConverter.ToSingle(wav, body + i * 4)).ToArray()
                        : Enumerable.Range(0, size / 2).Select(i => BitConverter.ToInt16(wav, body + i * 2) / 32768f).ToArray();
                }
                at = body + size + (size & 1);
            }
            var clip = Create(name, data.Length / channels, channels, rate, false);
            clip.SetData(data, 0);
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        private float _startTime;
        private bool _playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool spatialize { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        /// <summary>Until the clip's length has passed, or for good when it loops.</summary>
        public bool isPlaying => _playing && clip != null && (loop || Time.time < _startTime + clip.length);

        public void Play()
        {
            if (clip == null) return;
            _playing = true;
            _startTime = Time.time;
            Console.WriteLine(FormattableString.Invariant($"play: {clip.Origin ?? clip.name} ({clip.length:0.00}s)"));
        }

        public void Stop() => _playing = false;
    }

    /// <summary>One stand-in microphone; its recording is the WAV file that APP_MICROPHONE_WAV names.</summary>
    public static class Microphone
    {
        public const int Rate = 16000;
        private static bool _recording;

        public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq) => minFreq = maxFreq = Rate;

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            var clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            var file = Environment.GetEnvironmentVariable("APP_MICROPHONE_WAV");
            if (!string.IsNullOrEmpty(file) && File.Exists(file))
            {
                var voice = AudioClip.FromWav("voice", File.ReadAllBytes(file));
                var source = new float[voice.samples * voice.channels];
                voice.GetData(source, 0);
                // First channel only, resampled to the asked rate by the nearest sample.
                var take = Math.Min(clip.samples, (int)((long)voice.samples * frequency / voice.frequency));
                clip.SetData(Enumerable.Range(0, take).Select(i => source[(int)((long)i * voice.frequency / frequency) * voice.channels]).ToArray(), 0);
            }
            _recording = true;
            return clip;
        }

        /// <summary>Above 0 as soon as recording starts, since callers wait for the first sample.</summary>
        public static int GetPosition(string deviceName) => _recording ? 1 : 0;

        public static void End(string deviceName) => _recording = false;
    }
}
