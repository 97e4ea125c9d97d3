/*
 * Encrypts a UTF-8 string with an RSA public key and returns the result as uppercase hex. The key
 * is given as text with two decimal lines: the modulus first, then the exponent.
 */
using System.Linq;
using System.Text;

using System;
using System.IO;
using System.Text;

using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Crypto;


namespace com.norvalia.RSA
{
    public class RSAUtil
    {

        /// <summary>
        /// Writes two uppercase hex digits per byte; for example, {0x0A, 0xFF} gives "0AFF".
        /// </summary>
        private static string BytesToHexString(byte[] bytes)
        {
            StringBuilder content = new StringBuilder(64);
            for (int i = 0; i < bytes.Length; i++)
            {
                content.Append(string.Format("{0:X2}", bytes[i]));
            }

            return content.ToString();
        }

        public static string RSAEncrypt(string plainText, string pubkey)
        {
            string cipher = "";

            byte[] byteTxt = System.Text.Encoding.UTF8.GetBytes(plainText);

            byte[] encryptedBytes;

            // The whole UTF-8 text is processed as a single block with RsaEngine, so it must fit
            // within the key's block size.
            RsaEngine rsa = new RsaEngine();
            rsa.Init(true, SetRsaPubkey(pubkey));
            encryptedBytes = rsa.ProcessBlock(byteTxt, 0, byteTxt.Length);
            cipher = BytesToHexString(encryptedBytes);

            return cipher;
        }

        /**
     * * 得到Rsa 公钥 
     * 第一行:N 
     * 第二行:e
     */
        public static RsaKeyParameters SetRsaPubkey(string spubKey)
        {

            RsaKeyParameters Rsapubkey = null;
            // Null or empty input returns null, and so does any parse failure below, because the
            // exception is caught.
            if (spubKey != null && !spubKey.Equals(""))
            {
                // Turns literal backslash-n pairs into real line breaks, so a key passed on one
                // line with escaped breaks is read as two lines.
                spubKey = spubKey.Replace("\\n", "\n");
                Byte[] pubkeyByte = Encoding.UTF8.GetBytes(spubKey);
                MemoryStream pubStream = new MemoryStream(pubkeyByte);
                StreamReader sr = new StreamReader(pubStream);
                string keyvalue = null;
                BigInteger Modulus = null;
                BigInteger publicExponent = null;
                try
                {
                    keyvalue = sr.ReadLine();
                    // BigInteger(string) parses decimal text, and false in RsaKeyParameters marks
                    // the key as public.
                    Modulus = new BigInteger(keyvalue);
                    keyvalue = sr.ReadLine();
                    publicExponent = new BigInteger(keyvalue);
                    Rsapubkey = new RsaKeyParameters(false, Modulus, publicExponent);
                }
                catch (System.Exception e)
                {
                    e.ToString();
                }
            }
            return Rsapubkey;
        }

    }
}
