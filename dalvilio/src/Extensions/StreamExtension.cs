/*
 * Detects a stream's text encoding by reading the stream into memory and handing the bytes and the
 * taster count to the byte-array GetEncoding.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace dalvilio.Extensions
{
    public static class StreamExtension
    {
        public static Encoding GetEncoding(this Stream inputStream, int taster = 1000)
        {
            Byte[] buffer = new BinaryReader(inputStream).ReadBytes((int)inputStream.Length);
            // Position is reset to 0 so the caller can read from the start again. This needs a
            // seekable stream with a known Length.
            inputStream.Position = 0;
            return buffer.GetEncoding(taster);
        }
    }
}
