/*
 * Produces lowercase hexadecimal MD5 digests of byte data, chiefly a login token hashed from
 * GBK-encoded text. The token is built from the app key, the digest of the app secret, the nick
 * and the time.
 */
namespace com.norvalia.MD5
{
    using System;

    public class MD5Util
    {
        public static char[] DIGITS = new char[] {
            '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 
            'a', 'b', 'c', 'd', 'e', 'f'
         };

        /// <summary>
        /// Spaces are stripped first, so "0a 1b" reads as two bytes; each remaining pair of
        /// characters is parsed as base 16.
        /// </summary>
        private static byte[] strToHexByte(string hexString)
        {
            hexString = hexString.Replace(" ", "");
            if ((hexString.Length % 2) != 0)
            {
                hexString = hexString + " ";
            }
            byte[] buffer = new byte[hexString.Length / 2];
            for (int i = 0; i < buffer.Length; i++)
            {
                buffer[i] = Convert.ToByte(hexString.Substring(i * 2, 2), 0x10);
            }
            return buffer;
        }

        /// <summary>
        /// Token = md5Hex(GBK(appKey + md5Hex(GBK(appSec)) + nick + time)); only the second encode
        /// and hash sit in the try, and " " is returned if they throw.
        /// </summary>
        public static string genLoginTopToken(string nick, string appSec, string appKey, long time)
        {
            string key = "";
            byte[] bytes = GBKEncoding.GBKEncoder.ToBytes(appSec);
            string s = md5Hex(bytes);
            string str3 = appKey + s + nick + time;
            try
            {
                byte[] buffer2 = GBKEncoding.GBKEncoder.ToBytes(str3);
                key = md5Hex(buffer2);
                return key;
            }
            catch (Exception)
            {
            }
            return " ";
        }

        public static string GBKChange(string str)
        {
            // Null and empty input both give null rather than an empty string.
            if ((str == null) || (str == ""))
            {
                return null;
            }
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(str);
            return System.Text.Encoding.GetEncoding("GBK").GetString(bytes, 0, bytes.Length);
        }

        public static char[] encodeHex(byte[] data)
        {
            int length = data.Length;
            // Each byte yields two characters, high nibble first, so 0x3C becomes "3c" and the
            // output is twice the input length.
            char[] chArray = new char[length << 1];
            int num2 = 0;
            for (int i = 0; i < length; i++)
            {
                chArray[num2++] = DIGITS[(240 & data[i]) >> 4];
                chArray[num2++] = DIGITS[15 & data[i]];
            }
            return chArray;
        }

        public static string md5Hex(byte[] data)
        {
            return new string(encodeHex(MD5Core.GetHash(data)));
        }
    }
}
