// Stand-in for the Unity engine's assets and plain components (UnityEngine): textures (PNG/JPG through Stb),
// sprites, text assets, meshes, Resources (reading src/Resources as copied beside the program), canvases and
// audio sources (a device stand-in: playing is a state, no sound is made).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Texture, sprite, text, prefab and audio types are kept in memory here, and Resources maps an
    /// extensionless path to the first file of that name whose extension has a loader and whose
    /// result has the requested type.
    /// </summary>
    public enum TextureFormat
    {
        RGBA32 = 4,
        ARGB32 = 5
    }

    public enum FilterMode
    {
        Bilinear
    }

    public class Texture2D : Object
    {
        private Color[] pixels;
        public int width { get; private set; }
        public int height { get; private set; }

        /// <summary>
        /// The format and mip-chain arguments are ignored here, whereas Unity creates the texture
        /// with them.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = Enumerable.Repeat(Color.white, width * height).ToArray();
        }

        // Rows run bottom-up, as in Unity.
        public Color GetPixel(int x, int y)
        {
            return pixels[Mathf.Clamp(x, 0, width - 1) + Mathf.Clamp(y, 0, height - 1) * width];
        }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            for (var j = 0; j < blockHeight; j++)
                Array.Copy(pixels, x + (y + j) * width, block, j * blockWidth, blockWidth);
            return block;
        }
        public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
        /// <summary>
        /// Apply does nothing in this stub, whereas Unity uploads the pixels to the GPU.
        /// </summary>
        public void Apply() { }

        /// <summary>
        /// Always returns true in this stub, and StbImageSharp's decoding errors surface as
        /// exceptions, whereas Unity's LoadImage returns false for data it cannot read.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            var image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            width = image.Width;
            height = image.Height;
            pixels = new Color[width * height];
            for (var y = 0; y < height; y++)
                for (var x = 0; x < width; x++)
                {
                    var i = (x + (height - 1 - y) * width) * 4;
                    pixels[x + y * width] = new Color32(image.Data[i], image.Data[i + 1], image.Data[i + 2], image.Data[i + 3]);
                }
            return true;
        }

        public byte[] EncodeToPNG() { return Encode((w, s) => w.WritePng(Bytes(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, s)); }
        public byte[] EncodeToJPG(int quality) { return Encode((w, s) => w.WriteJpg(Bytes(), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, s, quality)); }

        private byte[] Encode(Action<StbImageWriteSharp.ImageWriter, Stream> write)
        {
            using (var stream = new MemoryStream())
            {
                write(new StbImageWriteSharp.ImageWriter(), stream);
                return stream.ToArray();
            }
        }

        private byte[] Bytes()
        {
            var data = new byte[width * height * 4];
            for (var y = 0; y < height; y++)
                for (var x = 0; x < width; x++)
                {
                    Color32 c = pixels[x + (height - 1 - y) * width];
                    var i = (x + y * width) * 4;
                    data[i] = c.r; data[i + 1] = c.g; data[i + 2] = c.b; data[i + 3] = c.a;
                }
            return data;
        }
    }

    public static class ImageConversion
    {
        public static byte[] EncodeToPNG(Texture2D tex) { return tex.EncodeToPNG(); }
        public static byte[] EncodeToJPG(Texture2D tex, int quality) { return tex.EncodeToJPG(quality); }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>
        /// The rect, pivot and pixels-per-unit are ignored here, whereas Unity cuts the sprite from
        /// the given rect of the texture.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, name = texture.name };
        }
    }

    public class TextAsset : Object
    {
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        public byte[] bytes { get; internal set; }
    }

    public class Mesh : Object { }

    public class MeshFilter : Component
    {
        public Mesh mesh = new Mesh();
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class AudioSource : Behaviour
    {
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Debug.Log("Audio: " + name + " plays");
        }

        public void Stop()
        {
            if (isPlaying) Debug.Log("Audio: " + name + " stops");
            isPlaying = false;
        }
    }

    /// <summary>
    /// Reads the Resources folder beside the program. Paths have no extension, as in Unity.
    /// </summary>
    public static class Resources
    {
        private static readonly string root = Path.Combine(System.AppContext.BaseDirectory, "Resources");
        private static readonly Dictionary<string, Func<string, Type, Object>> loaders = new Dictionary<string, Func<string, Type, Object>>
        {
            { ".png", LoadTexture },
            { ".json", (file, type) => new TextAsset { bytes = File.ReadAllBytes(file) } },
            { ".prefab", LoadPrefab },
        };

        public static void RegisterLoader(string extension, Func<string, string, Object> load)
        {
            loaders[extension] = (file, type) => load(file, Path.GetFileNameWithoutExtension(file));
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        private static Object Load(string path, Type type)
        {
            var dir = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            return Directory.GetFiles(dir, Path.GetFileName(path) + ".*").Select(f => LoadFile(f, type)).FirstOrDefault(type.IsInstanceOfType);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var dir = Path.Combine(root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Select(f => LoadFile(f, typeof(T))).OfType<T>().ToArray();
        }

        private static Object LoadFile(string file, Type type)
        {
            Func<string, Type, Object> load;
            if (!loaders.TryGetValue(Path.GetExtension(file).ToLowerInvariant(), out load)) return null;
            var asset = load(file, type);
            asset.name = Path.GetFileNameWithoutExtension(file);
            return asset;
        }

        private static Object LoadTexture(string file, Type type)
        {
            var texture = new Texture2D(1, 1);
            texture.LoadImage(File.ReadAllBytes(file));
            texture.name = Path.GetFileNameWithoutExtension(file);
            if (type != typeof(Sprite)) return texture;
            return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero, 100f);
        }

        // A prefab is a text file naming the template's components, one a line.
        private static Object LoadPrefab(string file, Type type)
        {
            var template = new GameObject(Path.GetFileNameWithoutExtension(file), false);
            foreach (var line in File.ReadAllLines(file).Where(l => l.Trim().Length > 0))
            {
                template.AddComponent(typeof(Resources).Assembly.GetTypes().First(t => t.Name == line.Trim() && typeof(Component).IsAssignableFrom(t)));
            }
            return template;
        }
    }
}
