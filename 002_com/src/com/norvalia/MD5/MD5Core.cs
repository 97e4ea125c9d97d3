/*
 * Computes the MD5 digest. GetHash pads the input to whole 64-byte blocks and reads each block as
 * sixteen 32-bit words. Transform folds each block into the four-word ABCDStruct state, and the
 * state's words, in order, form the 16-byte digest. Table is built once, when the class is
 * initialized, and is shared by every call.
 */
using System;
using System.Text;

namespace com.norvalia.MD5
{
    /// <summary>
    /// Managed MD5 (RFC 1321) over the ABCDStruct state: the digest of bytes, or of a string's
    /// UTF-8 bytes, as raw bytes or as a hex string.
    /// </summary>
    public static class MD5Core
    {
        /// <summary>
        /// Left-rotation amounts, four per round; round r uses entries 4r to 4r+3 in turn.
        /// </summary>
        private static readonly int[] Shifts = { 7, 12, 17, 22, 5, 9, 14, 20, 4, 11, 16, 23, 6, 10, 15, 21 };

        private static readonly uint[] Table = BuildTable();

        private static uint[] BuildTable()
        {
            uint[] table = new uint[64];
            for (int i = 0; i < 64; i++)
            {
                // Entry i is the integer part of |sin(i+1)| * 2^32, which is below 2^32 and so
                // fits a uint.
                table[i] = (uint)(Math.Abs(Math.Sin(i + 1)) * 4294967296.0);
            }
            return table;
        }

        public static byte[] GetHash(byte[] input)
        {
            ABCDStruct abcd = new ABCDStruct { A = 0x67452301, B = 0xefcdab89, C = 0x98badcfe, D = 0x10325476 };
            // Leaves room for the 0x80 byte and the 8-byte bit length, rounded up to whole blocks:
            // 55 bytes give 64, 56 bytes give 128, and empty input gives 64.
            int paddedLength = ((input.Length + 8) / 64 + 1) * 64;
            byte[] message = new byte[paddedLength];
            Array.Copy(input, message, input.Length);
            message[input.Length] = 0x80;
            // The last 8 bytes hold the input length in bits; the bytes between the 0x80 marker
            // and this length stay zero.
            Array.Copy(BitConverter.GetBytes((long)input.Length * 8), 0, message, paddedLength - 8, 8);
            uint[] block = new uint[16];
            for (int offset = 0; offset < paddedLength; offset += 64)
            {
                for (int i = 0; i < 16; i++)
                {
                    block[i] = BitConverter.ToUInt32(message, offset + i * 4);
                }
                Transform(ref abcd, block);
            }
            byte[] digest = new byte[16];
            Array.Copy(BitConverter.GetBytes(abcd.A), 0, digest, 0, 4);
            Array.Copy(BitConverter.GetBytes(abcd.B), 0, digest, 4, 4);
            Array.Copy(BitConverter.GetBytes(abcd.C), 0, digest, 8, 4);
            Array.Copy(BitConverter.GetBytes(abcd.D), 0, digest, 12, 4);
            return digest;
        }

        private static void Transform(ref ABCDStruct abcd, uint[] block)
        {
            uint a = abcd.A, b = abcd.B, c = abcd.C, d = abcd.D;
            for (int i = 0; i < 64; i++)
            {
                uint f;
                int g;
                // Each round of 16 steps has its own mixing function and its own order of message
                // words; for example, at i = 17, g = 86 % 16 = 6 and the shift is Shifts[5] = 9.
                if (i < 16) { f = (b & c) | (~b & d); g = i; }
                else if (i < 32) { f = (d & b) | (~d & c); g = (5 * i + 1) % 16; }
                else if (i < 48) { f = b ^ c ^ d; g = (3 * i + 5) % 16; }
                else { f = c ^ (b | ~d); g = (7 * i) % 16; }
                uint sum = a + f + Table[i] + block[g];
                int shift = Shifts[(i / 16) * 4 + i % 4];
                a = d;
                d = c;
                c = b;
                b = b + ((sum << shift) | (sum >> (32 - shift)));
            }
            // The block's result is added onto the incoming state, wrapping modulo 2^32.
            abcd.A += a;
            abcd.B += b;
            abcd.C += c;
            abcd.D += d;
        }

        public static string GetHashString(byte[] input)
        {
            // Gives 32 uppercase hex digits, with the dashes from BitConverter.ToString removed.
            return BitConverter.ToString(GetHash(input)).Replace("-", "");
        }

        public static string GetHashString(string input)
        {
            return GetHashString(Encoding.UTF8.GetBytes(input));
        }
    }
}
