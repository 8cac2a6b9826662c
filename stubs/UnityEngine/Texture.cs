// Stand-in for Unity's Texture, Texture2D, TextureFormat and RenderTexture (stubs/, not Unity's code):
// textures are plain Color buffers, row 0 at the bottom as in Unity. Texture2D reads a RenderTexture's
// buffer (ReadPixels from RenderTexture.active) and encodes and decodes PNG/JPG through SkiaSharp.
using System;
using SkiaSharp;

namespace UnityEngine
{
    public enum TextureFormat { RGB24, RGBA32, ARGB32 }

    public class Texture : Object
    {
        internal int pixelWidth;
        internal int pixelHeight;
        // Row-major, row 0 = bottom.
        internal Color[] pixels;

        public int width { get { return pixelWidth; } }

        public int height { get { return pixelHeight; } }

        internal void Allocate(int w, int h)
        {
            pixelWidth = w;
            pixelHeight = h;
            pixels = new Color[w * h];
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth) { Allocate(width, height); }

        // Called by Camera.Render(): the stand-in draws only the background colour.
        internal void Fill(Color color)
        {
            for (int i = 0; i < pixels.Length; i++) pixels[i] = color;
        }
    }

    public class Texture2D : Texture
    {
        TextureFormat format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            format = textureFormat;
            Allocate(width, height);
        }

        public Color[] GetPixels() { return (Color[])pixels.Clone(); }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != pixels.Length) throw new ArgumentException("SetPixels: " + colors.Length + " colours for a " + pixelWidth + "x" + pixelHeight + " texture.");
            for (int i = 0; i < colors.Length; i++) pixels[i] = Stored(colors[i]);
        }

        // The stand-in has no GPU copy to upload to; the pixel buffer is already the texture.
        public void Apply() { }

        // Copies the source rectangle (bottom-left origin) of RenderTexture.active to destX, destY;
        // parts outside either texture are skipped.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            if (from == null) throw new InvalidOperationException("ReadPixels: RenderTexture.active is not set (the stand-in has no screen to read).");
            int sx = (int)source.x;
            int sy = (int)source.y;
            int w = (int)source.width;
            int h = (int)source.height;
            for (int y = 0; y < h; y++)
            {
                int fy = sy + y;
                int ty = destY + y;
                if (fy < 0 || fy >= from.pixelHeight || ty < 0 || ty >= pixelHeight) continue;
                for (int x = 0; x < w; x++)
                {
                    int fx = sx + x;
                    int tx = destX + x;
                    if (fx < 0 || fx >= from.pixelWidth || tx < 0 || tx >= pixelWidth) continue;
                    pixels[ty * pixelWidth + tx] = Stored(from.pixels[fy * from.pixelWidth + fx]);
                }
            }
        }

        public byte[] EncodeToPNG()
        {
            bool opaque = format == TextureFormat.RGB24;
            SKImageInfo info = new SKImageInfo(pixelWidth, pixelHeight, SKColorType.Rgba8888, opaque ? SKAlphaType.Opaque : SKAlphaType.Unpremul);
            byte[] bytes = new byte[pixelWidth * pixelHeight * 4];
            for (int row = 0; row < pixelHeight; row++)
            {
                int y = pixelHeight - 1 - row;
                for (int x = 0; x < pixelWidth; x++)
                {
                    Color c = pixels[y * pixelWidth + x];
                    int o = (row * pixelWidth + x) * 4;
                    bytes[o] = ToByte(c.r);
                    bytes[o + 1] = ToByte(c.g);
                    bytes[o + 2] = ToByte(c.b);
                    bytes[o + 3] = opaque ? (byte)255 : ToByte(c.a);
                }
            }
            using (SKImage image = SKImage.FromPixelCopy(info, bytes, pixelWidth * 4))
            using (SKData data = image.Encode(SKEncodedImageFormat.Png, 100))
            {
                return data.ToArray();
            }
        }

        // Replaces size and pixels with the decoded PNG or JPG (JPG gives RGB24, PNG RGBA32, as in Unity).
        // Returns false, leaving the texture as it was, when the bytes are no image.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0) return false;
            using (SKCodec codec = SKCodec.Create(new SKMemoryStream(data)))
            {
                if (codec == null) return false;
                SKImageInfo info = new SKImageInfo(codec.Info.Width, codec.Info.Height, SKColorType.Rgba8888, SKAlphaType.Unpremul);
                using (SKBitmap bitmap = SKBitmap.Decode(codec, info))
                {
                    if (bitmap == null) return false;
                    format = codec.EncodedFormat == SKEncodedImageFormat.Jpeg ? TextureFormat.RGB24 : TextureFormat.RGBA32;
                    Allocate(info.Width, info.Height);
                    ReadOnlySpan<byte> bytes = bitmap.GetPixelSpan();
                    int rowBytes = bitmap.RowBytes;
                    for (int row = 0; row < pixelHeight; row++)
                    {
                        int y = pixelHeight - 1 - row;
                        for (int x = 0; x < pixelWidth; x++)
                        {
                            int o = row * rowBytes + x * 4;
                            pixels[y * pixelWidth + x] = new Color(bytes[o] / 255f, bytes[o + 1] / 255f, bytes[o + 2] / 255f, bytes[o + 3] / 255f);
                        }
                    }
                }
            }
            return true;
        }

        // An RGB24 texture has no alpha channel: it reads back as opaque.
        Color Stored(Color c)
        {
            if (format == TextureFormat.RGB24) c.a = 1f;
            return c;
        }

        static byte ToByte(float v)
        {
            return (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f);
        }
    }
}
