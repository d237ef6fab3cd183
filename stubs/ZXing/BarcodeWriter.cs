// Stand-in for the Unity flavour of ZXing.Net's BarcodeWriter (ZXing.Net from NuGet holds only the
// generic writers): Write(text) encodes with the package and renders to UnityEngine.Color32[] the way
// the Unity build's Color32Renderer does: black modules on white, bottom row first (Unity's pixel
// order for Texture2D.SetPixels32).
using UnityEngine;
using ZXing.Common;
using ZXing.Rendering;

namespace ZXing
{
    public class BarcodeWriter : BarcodeWriter<Color32[]>
    {
        public BarcodeWriter()
        {
            Renderer = new Color32Renderer();
        }
    }

    internal sealed class Color32Renderer : IBarcodeRenderer<Color32[]>
    {
        private static readonly Color32 Foreground = new Color32(0, 0, 0, 255);
        private static readonly Color32 Background = new Color32(255, 255, 255, 255);

        public Color32[] Render(BitMatrix matrix, BarcodeFormat format, string content)
        {
            return Render(matrix, format, content, null);
        }

        public Color32[] Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
        {
            var result = new Color32[matrix.Width * matrix.Height];
            int offset = matrix.Height - 1;
            for (int y = 0; y < matrix.Height; y++)
            {
                for (int x = 0; x < matrix.Width; x++)
                {
                    result[matrix.Width * (offset - y) + x] = matrix[x, y] ? Foreground : Background;
                }
            }
            return result;
        }
    }
}
