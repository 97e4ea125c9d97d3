// Stand-in for SharpGIS.ZLib, which no package registry serves: its GZipStream, as the SDK
// constructs it (one argument, reading), handed on to .NET's System.IO.Compression.GZipStream.
using System.IO;
using System.IO.Compression;

namespace SharpGIS.ZLib
{
    public class GZipStream : System.IO.Compression.GZipStream
    {
        public GZipStream(Stream compressed) : base(compressed, CompressionMode.Decompress)
        {
        }
    }
}
