/*
 * Holds one picture under its file name. DecodeImage and SetStream store the bytes as a stream and
 * decode a BitmapImage from it at once, so GetStream and GetImage describe the same data. The
 * cache type stays INVALID until SetCacheType sets it.
 */
using System.IO;
using System.Windows.Media.Imaging;
using com.norvalia.datacache;

namespace com.norvalia.belrivia
{
    /// <summary>
    /// A downloaded or cached picture: its file name, the cache it belongs to, its bytes and the
    /// bitmap decoded from them.
    /// </summary>
    public class TBImage
    {
        private readonly string m_ImgName;
        private DataCacheType m_CacheType = DataCacheType.INVALID;
        private MemoryStream m_Stream;
        private BitmapImage m_Image;

        public TBImage(string fileName)
        {
            m_ImgName = fileName;
        }

        public string GetImgName()
        {
            return m_ImgName;
        }

        public void SetCacheType(DataCacheType cacheType)
        {
            m_CacheType = cacheType;
        }

        public DataCacheType GetCacheType()
        {
            return m_CacheType;
        }

        /// <summary>
        /// Null data clears both the stream and the bitmap.
        /// </summary>
        public void DecodeImage(byte[] data)
        {
            SetStream(data == null ? null : new MemoryStream(data));
        }

        /// <summary>
        /// After decoding, the stream is rewound to 0, so whoever reads GetStream starts at the
        /// first byte.
        /// </summary>
        public void SetStream(MemoryStream stream)
        {
            m_Stream = stream;
            m_Image = null;
            if (stream != null)
            {
                m_Image = new BitmapImage();
                m_Image.SetSource(stream);
                stream.Position = 0;
            }
        }

        public MemoryStream GetStream()
        {
            return m_Stream;
        }

        public BitmapImage GetImage()
        {
            return m_Image;
        }
    }
}
