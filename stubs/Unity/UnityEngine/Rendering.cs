// Stand-in for UnityEngine's rendering, audio, animation and physics types. Nothing is drawn,
// heard or simulated: each keeps the values the code gives it, as plain state, so the code runs.
// A blank AudioClip has length 0.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        ARGB4444 = 2,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGB565 = 7
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        Default = 7
    }

    public enum RenderTextureReadWrite
    {
        Default,
        Linear,
        sRGB
    }

    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public int anisoLevel { get; set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        byte[] data = new byte[0];

        public Texture2D() : this(2, 2)
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
        {
            this.format = format;
        }

        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;

        /// <summary>Keeps the bytes; the size is read from a PNG header when there is one.</summary>
        public bool LoadImage(byte[] bytes)
        {
            data = bytes ?? new byte[0];
            // Only a PNG header sets the size here; JPEG or other bytes leave width and height
            // unchanged. Unity takes the size from the decoded image.
            if (data.Length > 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            // Any non-empty array counts as loaded here, whereas Unity decodes the image and
            // returns false when it cannot.
            return data.Length > 0;
        }

        public void LoadRawTextureData(byte[] bytes)
        {
            data = bytes;
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void SetPixel(int x, int y, Color color)
        {
        }

        public Color GetPixel(int x, int y)
        {
            // SetPixel stores nothing, so this always gives clear, while Unity returns the pixel
            // held in the texture.
            return Color.clear;
        }

        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps)
        {
        }

        public byte[] EncodeToJPG()
        {
            // Both JPG overloads and EncodeToPNG hand back whatever bytes were last loaded,
            // unencoded, with the quality ignored; Unity encodes the texture's pixels.
            return data;
        }

        public byte[] EncodeToJPG(int quality)
        {
            return data;
        }

        public byte[] EncodeToPNG()
        {
            return data;
        }

        public void Resize(int w, int h)
        {
            width = w;
            height = h;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture() : this(256, 256, 0)
        {
        }

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth)
        {
        }

        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite) : this(width, height, depth)
        {
        }

        public static RenderTexture active { get; set; }

        public bool Create()
        {
            return true;
        }

        public void Release()
        {
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; set; }
    }

    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            // Only the shader is copied, whereas Unity's copy constructor also copies the source's
            // colours, textures and other properties.
            shader = source.shader;
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;

        public void SetTexture(string name, Texture value) { properties[name] = value; }
        public Texture GetTexture(string name) { return properties.TryGetValue(name, out object v) ? v as Texture : null; }
        public void SetFloat(string name, float value) { properties[name] = value; }
        public float GetFloat(string name) { return properties.TryGetValue(name, out object v) ? (float)v : 0f; }
        public void SetColor(string name, Color value) { properties[name] = value; }
        public void SetInt(string name, int value) { properties[name] = value; }
        /// <summary>
        /// Always true here, unlike Unity, which checks whether the material's shader declares the
        /// property.
        /// </summary>
        public bool HasProperty(string name) { return true; }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }
    }

    public enum FontStyle
    {
        Normal,
        Bold,
        Italic,
        BoldAndItalic
    }

    public class Font : Object
    {
        public void RequestCharactersInTexture(string characters, int size, FontStyle style)
        {
        }

        public void RequestCharactersInTexture(string characters, int size)
        {
        }

        public void RequestCharactersInTexture(string characters)
        {
        }
    }

    public class Mesh : Object
    {
        public int subMeshCount { get; set; } = 1;
        public Vector3[] vertices { get; set; } = new Vector3[0];

        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            // Only the submesh count changes and no vertices are merged, whereas Unity builds the
            // combined geometry.
            subMeshCount = mergeSubMeshes ? 1 : Math.Max(1, combine.Length);
        }

        public void CombineMeshes(CombineInstance[] combine)
        {
            CombineMeshes(combine, true, true);
        }

        public void RecalculateBounds()
        {
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public int subMeshIndex { get; set; }
        public Matrix4x4 transform { get; set; }
    }

    public class AudioClip : Object
    {
        public float length
        {
            get { return 0f; }
        }

        public int samples
        {
            get { return 0; }
        }
    }

    /// <summary>Plays nothing: a clip counts as playing while it loops or for its length.</summary>
    public class AudioSource : Behaviour
    {
        bool started;
        float start_time;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public float pitch { get; set; } = 1f;
        public bool playOnAwake { get; set; }
        public float time { get; set; }

        public bool isPlaying
        {
            // A blank clip has length 0, so a clip that does not loop never reads as playing here;
            // in Unity it stays true until the clip ends.
            get { return started && clip != null && (loop || Time.realtimeSinceStartup - start_time < clip.length); }
        }

        public void Play()
        {
            started = true;
            start_time = Time.realtimeSinceStartup;
        }

        public void Stop()
        {
            started = false;
        }

        public void Pause()
        {
            started = false;
        }

        public void PlayOneShot(AudioClip c)
        {
        }

        public void PlayOneShot(AudioClip c, float volumeScale)
        {
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
