// Stand-in for the Awesomium render buffer and script values (see WebCore.cs).
using System;
using System.Runtime.InteropServices;

namespace Awesomium.Core
{
    public class RenderBuffer
    {
        private readonly byte[] _pixels;

        internal RenderBuffer(int width, int height, byte value)
        {
            Width = width;
            Height = height;
            Rowspan = width * 4;
            _pixels = new byte[Rowspan * height];
            for (int i = 0; i < _pixels.Length; i++)
                _pixels[i] = value;
        }

        public int Width { get; }
        public int Height { get; }
        private int Rowspan { get; }

        /// <summary>Copies the BGRA pixels row by row into destBuffer; toRgba swaps red and blue.</summary>
        public void CopyTo(IntPtr destBuffer, int destRowspan, int destDepth, bool convertToRgba)
        {
            if (destDepth != 4)
                throw new ArgumentOutOfRangeException(nameof(destDepth), "Only 4 bytes per pixel are supported");
            var row = new byte[Rowspan];
            for (int y = 0; y < Height; y++)
            {
                Buffer.BlockCopy(_pixels, y * Rowspan, row, 0, Rowspan);
                if (convertToRgba)
                    for (int x = 0; x < Rowspan; x += 4)
                    {
                        byte b = row[x];
                        row[x] = row[x + 2];
                        row[x + 2] = b;
                    }
                Marshal.Copy(row, 0, destBuffer + y * destRowspan, Math.Min(Rowspan, destRowspan));
            }
        }
    }

    public enum JSValueType { Null, Integer, Double, Array }

    /// <summary>A script result; without a script engine it is always undefined (Null).</summary>
    public class JSValue : IDisposable
    {
        public JSValueType Type => JSValueType.Null;

        public JSValue[] GetArray() => new JSValue[0];

        public double ToDouble() => 0d;

        public void Dispose()
        {
        }
    }
}
