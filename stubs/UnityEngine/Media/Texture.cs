// Stand-in for UnityEngine's Texture and Texture2D: pixels kept in memory, PNG/JPEG through the StbImageSharp packages (Unity engine, not available here).
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{

    public class Texture : Object
    {
        public virtual int width { get { return 0; } }
        public virtual int height { get { return 0; } }
    }

    // Pixels run row by row from the bottom-left corner, as in Unity.
    public sealed class Texture2D : Texture
    {
        // A new texture is not blank: it starts filled with this grey.
        static readonly Color Unset = new Color(205f / 255f, 205f / 255f, 205f / 255f, 205f / 255f);

        int w, h;
        Color[] px;

        public Texture2D(int width, int height)
        {
            if (width < 0 || height < 0) throw new ArgumentException("Texture2D: invalid size " + width + "x" + height);
            Fill(width, height, Unset);
        }

        public override int width { get { return w; } }
        public override int height { get { return h; } }

        void Fill(int width, int height, Color c)
        {
            w = width; h = height;
            px = new Color[w * h];
            for (int i = 0; i < px.Length; i++) px[i] = c;
        }

        // Outside coordinates repeat.
        int Index(int x, int y)
        {
            x = ((x % w) + w) % w; y = ((y % h) + h) % h;
            return y * w + x;
        }

        public Color GetPixel(int x, int y) { return px.Length == 0 ? Color.clear : px[Index(x, y)]; }
        public void SetPixel(int x, int y, Color color) { if (px.Length > 0) px[Index(x, y)] = color; }

        public Color[] GetPixels() { return (Color[])px.Clone(); }

        public void SetPixels(Color[] colors) { SetPixels(0, 0, w, h, colors); }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            CheckBlock(x, y, blockWidth, blockHeight);
            if (colors == null || colors.Length < blockWidth * blockHeight) throw new ArgumentException("SetPixels: array size must be at least width*height");
            for (int j = 0; j < blockHeight; j++) Array.Copy(colors, j * blockWidth, px, (y + j) * w + x, blockWidth);
        }

        void CheckBlock(int x, int y, int bw, int bh)
        {
            if (x < 0 || y < 0 || bw < 0 || bh < 0 || x + bw > w || y + bh > h)
                throw new ArgumentException("Texture2D: block (" + x + ", " + y + ", " + bw + ", " + bh + ") is outside the " + w + "x" + h + " texture");
        }

        public void Apply() { }

        // Replaces size and pixels with a PNG or JPEG image; false (texture unchanged) if it can't be read.
        public bool LoadImage(byte[] data)
        {
            ImageResult image;
            try { image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            if (image == null) return false;
            w = image.Width; h = image.Height;
            px = new Color[w * h];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    int i = ((h - 1 - y) * w + x) * 4;
                    px[y * w + x] = new Color32(image.Data[i], image.Data[i + 1], image.Data[i + 2], image.Data[i + 3]);
                }
            return true;
        }

        public byte[] EncodeToPNG()
        {
            byte[] data = new byte[w * h * 4];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                {
                    Color32 c = px[y * w + x];
                    int i = ((h - 1 - y) * w + x) * 4;
                    data[i] = c.r; data[i + 1] = c.g; data[i + 2] = c.b; data[i + 3] = c.a;
                }
            using (MemoryStream stream = new MemoryStream())
            {
                new ImageWriter().WritePng(data, w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }
    }
}
