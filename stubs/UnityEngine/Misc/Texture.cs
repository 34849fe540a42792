// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture and their enums: a Texture2D keeps real pixels, a RenderTexture only its size (nothing renders into it)
using System;

namespace UnityEngine
{
    public enum TextureFormat
    {
        ARGB32 = 5,
        RGBA32 = 4,
    }

    public enum TextureWrapMode
    {
        Repeat = 0,
        Clamp = 1,
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2,
    }

    public class Texture : Object
    {
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;

        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] vPixel;

        // a blank one, as Resources answers for a texture it has no file for
        Texture2D() : this(0, 0)
        {
        }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            vPixel = new Color[width * height];
        }

        internal override Object cloneSelf()
        {
            Texture2D t = (Texture2D)base.cloneSelf();
            t.vPixel = (Color[])vPixel.Clone();
            return t;
        }

        int index(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Clamp)
            {
                x = Mathf.Clamp(x, 0, width - 1);
                y = Mathf.Clamp(y, 0, height - 1);
            }
            else
            {
                x = ((x % width) + width) % width;
                y = ((y % height) + height) % height;
            }
            return y * width + x;
        }

        public Color GetPixel(int x, int y)
        {
            return vPixel.Length == 0 ? new Color(0f, 0f, 0f, 0f) : vPixel[index(x, y)];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height)
            {
                vPixel[y * width + x] = color;
            }
        }

        public Color[] GetPixels()
        {
            return (Color[])vPixel.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != vPixel.Length)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            Array.Copy(colors, vPixel, vPixel.Length);
        }

        public void SetPixels32(Color32[] colors)
        {
            if (colors.Length != vPixel.Length)
            {
                throw new ArgumentException("Array size must be at least width*height");
            }
            for (int i = 0; i < vPixel.Length; i++)
            {
                vPixel[i] = colors[i];
            }
        }

        // the pixels are undefined after a resize, as in Unity; here they come back cleared
        public bool Resize(int width, int height)
        {
            this.width = width;
            this.height = height;
            vPixel = new Color[width * height];
            return true;
        }

        // the pixels live here already: nothing to upload
        public void Apply()
        {
        }

        // nothing is drawn here, so the screen or RenderTexture.active reads as cleared (transparent black)
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    SetPixel(destX + x, destY + y, new Color(0f, 0f, 0f, 0f));
                }
            }
        }

        // not a real JPEG: the raw pixels, 4 bytes (R, G, B, A) each, row after row from the bottom
        public byte[] EncodeToJPG()
        {
            byte[] data = new byte[vPixel.Length * 4];
            for (int i = 0; i < vPixel.Length; i++)
            {
                Color32 c = vPixel[i];
                data[i * 4] = c.r;
                data[i * 4 + 1] = c.g;
                data[i * 4 + 2] = c.b;
                data[i * 4 + 3] = c.a;
            }
            return data;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        public int depth;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
        }

        // there is no video memory to take: always made
        public bool Create()
        {
            return true;
        }
    }
}
