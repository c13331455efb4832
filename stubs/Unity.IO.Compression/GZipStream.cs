// Stand-in for the Unity.IO.Compression library (a GZip port for Unity players): handed on to the
// framework's System.IO.Compression.
using System.IO;

namespace Unity.IO.Compression
{
    public enum CompressionMode { Compress = 1 }

    public class GZipStream : System.IO.Compression.GZipStream
    {
        public GZipStream(Stream stream, CompressionMode mode) : base(stream, (System.IO.Compression.CompressionMode)mode) { }
    }
}
