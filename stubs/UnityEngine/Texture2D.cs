/*
 * Stands in for the Unity engine's Texture2D: an image with no pixels drawn. It keeps its size (the
 * PNG or JPEG header of the bytes given to LoadImage sets it), and PackTextures
 * lays textures out in an atlas for real (rows of power-of-two size) and returns their rectangles.
 */
using System;
using System.Linq;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Takes a PNG or JPEG file's bytes; false (texture unchanged) when they are neither.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || !ReadSize(data, out int w, out int h)) return false;
            width = w; height = h;
            return true;
        }

        private static bool ReadSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
                h = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
                return w > 0 && h > 0;
            }
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    byte marker = d[i + 1];
                    int len = d[i + 2] << 8 | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = d[i + 5] << 8 | d[i + 6];
                        w = d[i + 7] << 8 | d[i + 8];
                        return w > 0 && h > 0;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }

        /// <summary>
        /// Packs the textures into this one: placed tallest first in rows, padding pixels apart, in
        /// the smallest power-of-two square-ish atlas that holds them (at most maximumAtlasSize per
        /// side, beyond which the layout is scaled down). Resizes this texture and returns each
        /// input's rectangle in 0..1 atlas coordinates, in input order.
        /// </summary>
        public Rect[] PackTextures(Texture2D[] textures, int padding, int maximumAtlasSize = 2048)
        {
            int n = textures.Length;
            var rects = new Rect[n];
            if (n == 0) { width = height = 1; return rects; }
            int[] order = Enumerable.Range(0, n).OrderByDescending(i => Math.Max(1, textures[i].height)).ToArray();
            int maxW = textures.Max(t => Math.Max(1, t.width)) + padding;
            long area = textures.Sum(t => (long)(Math.Max(1, t.width) + padding) * (Math.Max(1, t.height) + padding));
            int atlasW = Mathf.NextPowerOfTwo(Math.Max(maxW, (int)Math.Ceiling(Math.Sqrt(area))));
            var px = new int[n, 2];
            int x = 0, y = 0, rowH = 0;
            foreach (int i in order)
            {
                int tw = Math.Max(1, textures[i].width), th = Math.Max(1, textures[i].height);
                if (x > 0 && x + tw > atlasW) { x = 0; y += rowH + padding; rowH = 0; }
                px[i, 0] = x; px[i, 1] = y;
                x += tw + padding;
                rowH = Math.Max(rowH, th);
            }
            int atlasH = Mathf.NextPowerOfTwo(y + rowH);
            for (int i = 0; i < n; i++)
                rects[i] = new Rect((float)px[i, 0] / atlasW, (float)px[i, 1] / atlasH,
                                    (float)Math.Max(1, textures[i].width) / atlasW, (float)Math.Max(1, textures[i].height) / atlasH);
            width = Math.Min(atlasW, maximumAtlasSize);
            height = Math.Min(atlasH, maximumAtlasSize);
            return rects;
        }
    }
}
