namespace com.garravan.Client.Steg.Image
{
    /// <summary>
    /// Image attributes.
    /// </summary>
    internal class ImageInfo
    {
        private int m_Width;
        private int m_Height;
        private int m_BitsPerPixel;
        private long m_FileLength;
        private int m_HeaderLength;
        private int m_PixelDataStart;
        private int m_PixelDataLength;

        #region Internal Properties
        /// <summary>
        /// Pixel width of the image.
        /// </summary>
        internal int Width
        {
            get { return m_Width; }
            set
            {
                m_Width = value;
                CalculatePixelDataLength();
            }
        }

        /// <summary>
        /// Pixel height of the image.
        /// </summary>
        internal int Height
        {
            get { return m_Height; }
            set
            {
                m_Height = value;
                CalculatePixelDataLength();
            }
        }

        /// <summary>
        /// Number of bits consumed per pixel.
        /// </summary>
        internal int BitsPerPixel
        {
            get { return m_BitsPerPixel; }
            set
            {
                m_BitsPerPixel = value;
                CalculatePixelDataLength();
            }
        }

        /// <summary>
        /// Size of the file in bytes.
        /// </summary>
        internal long FileLength
        {
            get { return m_FileLength; }
            set { m_FileLength = value; }
        }

        /// <summary>
        /// Size of the header data preceding the pixel data in the image file.
        /// </summary>
        internal int HeaderLength
        {
            get { return m_HeaderLength; }
            set { m_HeaderLength = value; }
        }

        /// <summary>
        /// Start of the pixel data in the image file.
        /// </summary>
        internal int PixelDataStart
        {
            get { return m_PixelDataStart; }
            set { m_PixelDataStart = value; }
        }

        /// <summary>
        /// Size of the pixel data in the image.
        /// </summary>
        internal int PixelDataLength
        {
            // Read-only, because it is only ever derived from the three dimensions.
            get { return m_PixelDataLength; }
        }
        #endregion

        /// <summary>
        /// Recomputed by each Width, Height and BitsPerPixel setter, so they can be set in any
        /// order. The value stays 0 until all three are positive.
        /// </summary>
        private void CalculatePixelDataLength()
        {
            if ((m_Width <= 0) || (m_Height <= 0) || (m_BitsPerPixel <= 0))
            {
                m_PixelDataLength = 0;
                return;
            }

            // The product is computed in int before the division, and the division truncates. For
            // example, 640 x 480 x 24 / 8 = 921600, but 3 x 1 x 1 / 8 = 0.
            m_PixelDataLength = m_Width * m_Height * m_BitsPerPixel / 8;
        }
    }
}
