// Stand-in for the outside GBKEncoding library, which no package registry serves: the one member
// the SDK calls, handed on to .NET's code page 936 (GBK).
using System.Text;

namespace GBKEncoding
{
    public static class GBKEncoder
    {
        private static readonly Encoding Gbk = Load();

        private static Encoding Load()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            return Encoding.GetEncoding(936);
        }

        public static byte[] ToBytes(string text)
        {
            return Gbk.GetBytes(text ?? "");
        }
    }
}
