// Stand-in for the Unity flavour of ZXing.Net's BarcodeReader (ZXing.Net from NuGet has the generic
// reader and IBarcodeReader, but nothing that reads UnityEngine.Color32[]). Decode(pixels, width,
// height) turns Unity's pixels (bottom row first) into a luminance source, as the Unity build's
// Color32LuminanceSource does, and decodes it with the package.
using UnityEngine;

namespace ZXing
{
    public class BarcodeReader : BarcodeReaderGeneric, IBarcodeReader
    {
    }

    public static class Color32BarcodeReaderExtensions
    {
        public static Result Decode(this IBarcodeReader reader, Color32[] rawColor32, int width, int height)
        {
            if (rawColor32 == null)
            {
                return null;
            }
            return reader.Decode(new Color32LuminanceSource(rawColor32, width, height));
        }
    }

    internal sealed class Color32LuminanceSource : BaseLuminanceSource
    {
        public Color32LuminanceSource(Color32[] color32s, int width, int height)
            : base(width, height)
        {
            int z = 0;
            // Unity's array holds the bottom row first; the luminance rows run top to bottom.
            for (int y = height - 1; y >= 0; y--)
            {
                for (int x = 0; x < width; x++)
                {
                    Color32 c = color32s[y * width + x];
                    luminances[z++] = (byte)((c.r + c.g + c.g + c.b) >> 2);
                }
            }
        }

        private Color32LuminanceSource(byte[] luminanceArray, int width, int height)
            : base(luminanceArray, width, height)
        {
        }

        protected override LuminanceSource CreateLuminanceSource(byte[] newLuminances, int width, int height)
        {
            return new Color32LuminanceSource(newLuminances, width, height);
        }
    }
}
