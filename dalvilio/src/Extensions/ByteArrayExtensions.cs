/*
 * Converts byte arrays to UTF-8 text and guesses which text encoding a byte array holds.
 * GetEncoding tries its tests in a fixed order and returns the first hit: a byte-order mark at the
 * start, then valid UTF-8 multibyte sequences, then a high share of zero bytes at even or odd
 * positions, then a charset= or encoding= declaration inside the bytes. Only the first taster
 * bytes are examined after the mark check. If nothing matches, the result is Encoding.Default.
 */
using System;
using System.Text;

namespace dalvilio.Extensions
{
    public static class ByteArrayExtensions
    {
        /// <summary>
        /// UTF-8 text of the bytes; StringExtensions.ToByte is the other end.
        /// </summary>
        public static string ToByteString(this byte[] b)
        {
            // A null array yields null rather than an exception.
            return b == null ? null : Encoding.UTF8.GetString(b);
        }

        /// <summary>
        /// Liefert das Encoding des bytearrays.
        /// </summary>
        /// <code>
        /// // In 10 Bytes soll sich ein ISO-8859-1 Code befinden.
        /// Encoding c = filebin.GetEncoding(10);
        /// </code>
        /// <param name="taster">Bytes, die zur Erkennung betrachtet werden. 0 bedeutet, das gesamte Array.</param>
        static public Encoding GetEncoding(this byte[] b, int taster = 1000)
        {
            Encoding ret;

            // Byte-order marks are checked against the whole array before taster is adjusted, so
            // they win over every other test.
            ret = GetEncodingFromSignature(b);
            if (ret != null)
            {
                return ret;
            }

            // A taster of 0, or one longer than the array, means the whole array is scanned.
            if (taster == 0 || taster > b.Length)
            {
                taster = b.Length;
            }

            ret = GetEncodingFromPattern(b, taster);
            if (ret != null)
            {
                return ret;
            }

            int i, zaehler = 0;

            // Only even positions are counted here, but the count is divided by all of taster. For
            // example, 101 zeros at even positions with taster 1000 gives 0.101, which is above
            // 0.1 and selects big-endian UTF-16.
            for (i = 0; i < taster; i += 2)
            {
                if (b[i] == 0)
                {
                    zaehler++;
                }
            }

            if ((double)zaehler / (double)taster > 0.1)
            {
                return Encoding.BigEndianUnicode;
            }

            zaehler = 0;

            // The same ratio is computed for odd positions, where zero bytes suggest little-endian
            // UTF-16.
            for (i = 1; i < taster; i += 2)
            {
                if (b[i] == 0)
                {
                    zaehler++;
                }
            }

            if ((double)zaehler / (double)taster > 0.1)
            {
                return Encoding.Unicode;
            }

            // The loop stops 9 bytes short of taster so that b[i + 8] stays in range for the
            // nine-byte "encoding=" check.
            for (i = 0; i < taster - 9; i++)
            {
                if (((b[i] == 'c' || b[i] == 'C') &&
                        (b[i + 1] == 'h' || b[i + 1] == 'H') &&
                        (b[i + 2] == 'a' || b[i + 2] == 'A') &&
                        (b[i + 3] == 'r' || b[i + 3] == 'R') &&
                        (b[i + 4] == 's' || b[i + 4] == 'S') &&
                        (b[i + 5] == 'e' || b[i + 5] == 'E') &&
                        (b[i + 6] == 't' || b[i + 6] == 'T') &&
                        b[i + 7] == '=')
                        || ((b[i] == 'e' || b[i] == 'E') &&
                        (b[i + 1] == 'n' || b[i + 1] == 'N') &&
                        (b[i + 2] == 'c' || b[i + 2] == 'C') &&
                        (b[i + 3] == 'o' || b[i + 3] == 'O') &&
                        (b[i + 4] == 'd' || b[i + 4] == 'D') &&
                        (b[i + 5] == 'i' || b[i + 5] == 'I') &&
                        (b[i + 6] == 'n' || b[i + 6] == 'N') &&
                        (b[i + 7] == 'g' || b[i + 7] == 'G') &&
                        b[i + 8] == '='))
                {
                    if (b[i] == 'c' || b[i] == 'C')
                    {
                        // This skips the keyword and its '='. An optional quote is stepped over
                        // next, and the following run of letters, digits, '_' and '-' becomes the
                        // name. For example, charset="iso-8859-1" yields iso-8859-1.
                        i += 8;
                    }
                    else
                    {
                        i += 9;
                    }

                    if (b[i] == '\"' || b[i] == '\'')
                    {
                        i++;
                    }

                    int j = i;

                    while (i < taster &&
                        (b[i] == '_' ||
                        b[i] == '-' ||
                        (b[i] >= '0' && b[i] <= '9') ||
                        (b[i] >= 'a' && b[i] <= 'z') ||
                        (b[i] >= 'A' && b[i] <= 'Z')))
                    {
                        i++;
                    }

                    byte[] a = new byte[i - j];

                    Array.Copy(b, j, a, 0, i - j);

                    try
                    {
                        return System.Text.Encoding.GetEncoding(System.Text.Encoding.ASCII.GetString(a));
                    }
                    catch
                    {
                        // An unknown name throws. The scan then ends at the first declaration
                        // found and falls back to Encoding.Default.
                        break;
                    }
                }
            }

            return System.Text.Encoding.Default;
        }

        /// <summary>
        /// Returns UTF-8 only if at least one well-formed two-, three- or four-byte sequence is
        /// seen and no invalid byte appears before position taster - 4. ASCII bytes leave the flag
        /// unchanged, so pure ASCII yields null. For example, 'A' C3 A4 'B' 'C' 'D' 'E' with taster
        /// 7 matches C3 A4 and returns UTF-8.
        /// </summary>
        static private Encoding GetEncodingFromPattern(byte[] b, int taster)
        {
            int i = 0;
            bool ok = false;

            // Stopping 4 short of taster keeps b[i + 3] in range. Arrays shorter than 5 bytes skip
            // the loop and return null.
            while (i < taster - 4)
            {
                if (b[i] <= 0x7F)
                {
                    i += 1;
                }
                else if (b[i] >= 0xC2 && b[i] <= 0xDF
                    && b[i + 1] >= 0x80 && b[i + 1] < 0xC0)
                {
                    i += 2;
                    ok = true;
                }
                else if (b[i] >= 0xE0 && b[i] <= 0xEF
                    && b[i + 1] >= 0x80 && b[i + 1] < 0xC0
                    && b[i + 2] >= 0x80 && b[i + 2] < 0xC0)
                {
                    i += 3;
                    ok = true;
                }
                else if (b[i] >= 0xF0 && b[i] <= 0xF4
                    && b[i + 1] >= 0x80 && b[i + 1] < 0xC0
                    && b[i + 2] >= 0x80 && b[i + 2] < 0xC0
                    && b[i + 3] >= 0x80 && b[i + 3] < 0xC0)
                {
                    i += 4;
                    ok = true;
                }
                else
                {
                    // One invalid lead or continuation byte rejects UTF-8, even after earlier
                    // valid sequences.
                    ok = false;
                    break;
                }
            }

            if (ok)
            {
                return Encoding.UTF8;
            }

            return null;
        }

        static private Encoding GetEncodingFromSignature(byte[] b)
        {
            if (b.Length >= 4 &&
                b[0] == 0x0 && b[1] == 0x0 && b[2] == 0xFE && b[3] == 0xFF)
            {
                return Encoding.GetEncoding("utf-32BE");
            }

            // FF FE 00 00 is tested before the two-byte FF FE mark because both share the same
            // first two bytes. Otherwise UTF-32 little-endian would be taken for UTF-16.
            if (b.Length >= 4 &&
                b[0] == 0xFF && b[1] == 0xFE && b[2] == 0x0 && b[3] == 0x0)
            {
                return Encoding.UTF32;
            }

            if (b.Length >= 2 && b[0] == 0xFE && b[1] == 0xFF)
            {
                return Encoding.BigEndianUnicode;
            }

            if (b.Length >= 2 && b[0] == 0xFF && b[1] == 0xFE)
            {
                return Encoding.Unicode;
            }

            if (b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF)
            {
                return Encoding.UTF8;
            }

            // 2B 2F 76 is the "+/v" signature of UTF-7.
            if (b.Length >= 3 && b[0] == 0x2B && b[1] == 0x2F && b[2] == 0x76)
            {
                return Encoding.UTF7;
            }

            return null;
        }
    }
}
