using System;

namespace com.norvalia.RSA
{
    /// <summary>
    /// The RSA decrypter BaseConfigRes would use on the app key and secret embedded in encrypted
    /// form. Those embedded values are hidden from readers and are not decoded in this build: the
    /// app sets its key and secret with BaseConfigRes.SetAppKeySecret, and Decrypt refuses.
    /// </summary>
    public class RSACrypto
    {
        public PaddingProviders.PKCS1v1_5 PaddingProvider { get; set; }

        public RSACrypto(int keySize)
        {
        }

        public void FromXmlString(string xml)
        {
        }

        public byte[] Decrypt(byte[] data)
        {
            throw new NotSupportedException("The embedded app key and secret are not decoded; set them with BaseConfigRes.SetAppKeySecret.");
        }
    }

    public static class PaddingProviders
    {
        public class PKCS1v1_5
        {
        }
    }
}
