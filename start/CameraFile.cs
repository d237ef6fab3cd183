// The host's camera: `--camera FILE` makes the device camera's frames (WebCamTexture) the picture in FILE,
// a PNG (8-bit grey, grey+alpha, RGB or RGBA, not interlaced), read again when the file changes. The
// player decodes pictures natively, so the PNG reader is the host's part (Texture2D.ImageDecoder).
using System;
using System.IO;
using System.IO.Compression;
using UnityEngine;

namespace Start
{
    public static class CameraFile
    {
        /// <summary>
        /// Use installs the PNG reader and a frame source whose closure keeps the decoded texture
        /// and its file time, so a frame is decoded again only when the file's last-write time
        /// changes; a missing file gives no frame.
        /// </summary>
        public static void Use(string path)
        {
            Texture2D.ImageDecoder = DecodePng;
            Texture2D frame = null;
            DateTime stamp = default;
            WebCamTexture.FrameSource = () =>
            {
                if (!File.Exists(path)) return null;
                var t = File.GetLastWriteTimeUtc(path);
                if (frame == null || t != stamp)
                {
                    var tex = new Texture2D(2, 2);
                    // A picture that fails to load leaves frame null, so the next call tries the
                    // file again even with an unchanged time.
                    frame = tex.LoadImage(File.ReadAllBytes(path)) ? tex : null;
                    stamp = t;
                }
                return frame;
            };
        }

        /// <summary>
        /// Returns whichever of left, above and upper-left is nearest to left + above − upper-left:
        /// for a=10, b=20, c=15 the distances are 5, 5 and 0, so c (15) wins.
        /// </summary>
        static int Paeth(int a, int b, int c)
        {
            int pa = Math.Abs(b - c), pb = Math.Abs(a - c), pc = Math.Abs(a + b - 2 * c);
            return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
        }

        /// <summary>Pixels bottom row first, as Unity holds them; null for what it does not read.</summary>
        public static (int width, int height, Color32[] pixels)? DecodePng(byte[] data)
        {
            if (data.Length < 33 || data[0] != 0x89 || data[1] != 0x50) return null;
            int w = 0, h = 0, depth = 0, colour = 0, interlace = 0;
            var idat = new MemoryStream();
            // Each chunk is a four-byte big-endian length, a four-byte type, the data and a
            // four-byte CRC, which is skipped unchecked, hence the step of 12 + len.
            for (int p = 8; p + 8 <= data.Length;)
            {
                int len = data[p] << 24 | data[p + 1] << 16 | data[p + 2] << 8 | data[p + 3];
                string type = System.Text.Encoding.ASCII.GetString(data, p + 4, 4);
                if (type == "IHDR")
                {
                    w = data[p + 8] << 24 | data[p + 9] << 16 | data[p + 10] << 8 | data[p + 11];
                    h = data[p + 12] << 24 | data[p + 13] << 16 | data[p + 14] << 8 | data[p + 15];
                    depth = data[p + 16]; colour = data[p + 17]; interlace = data[p + 20];
                }
                else if (type == "IDAT") idat.Write(data, p + 8, len);
                else if (type == "IEND") break;
                p += 12 + len;
            }
            // Colour types not listed here get 0 channels and are rejected below.
            int channels = colour switch { 0 => 1, 2 => 3, 4 => 2, 6 => 4, _ => 0 };
            if (depth != 8 || channels == 0 || interlace != 0 || w <= 0 || h <= 0) return null;
            idat.Position = 0;
            var raw = new MemoryStream();
            // All IDAT chunks are joined first because they form one zlib stream.
            using (var z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(raw);
            var bytes = raw.ToArray();
            int stride = w * channels;
            var prev = new byte[stride];
            var pixels = new Color32[w * h];
            for (int y = 0; y < h; y++)
            {
                // Each row starts with one filter byte, so for a 3-pixel RGB picture (stride 9)
                // row 1 starts at byte 10.
                int filter = bytes[y * (stride + 1)];
                var row = new byte[stride];
                Array.Copy(bytes, y * (stride + 1) + 1, row, 0, stride);
                for (int i = 0; i < stride; i++)
                {
                    // Left and upper-left are 0 for the first pixel's bytes, and prev is all zeros
                    // for the first row.
                    int a = i >= channels ? row[i - channels] : 0, b = prev[i], c = i >= channels ? prev[i - channels] : 0;
                    int pred = filter switch
                    {
                        1 => a, 2 => b, 3 => (a + b) / 2,
                        4 => Paeth(a, b, c),
                        _ => 0,
                    };
                    // The byte cast wraps the sum modulo 256, as PNG filters require.
                    row[i] = (byte)(row[i] + pred);
                }
                for (int x = 0; x < w; x++)
                {
                    int o = x * channels;
                    var px = channels switch
                    {
                        1 => new Color32(row[o], row[o], row[o], 255),
                        2 => new Color32(row[o], row[o], row[o], row[o + 1]),
                        3 => new Color32(row[o], row[o + 1], row[o + 2], 255),
                        _ => new Color32(row[o], row[o + 1], row[o + 2], row[o + 3]),
                    };
                    // Rows are stored from the bottom up, so PNG row 0 lands in the last row.
                    pixels[(h - 1 - y) * w + x] = px;
                }
                prev = row;
            }
            return (w, h, pixels);
        }
    }
}
