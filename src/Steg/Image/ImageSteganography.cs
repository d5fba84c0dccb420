using System;
using com.garravan.Client.Licensing;

namespace com.garravan.Client.Steg.Image
{
	/// <summary>
	/// The base image steganography class.
	/// </summary>
	internal abstract class ImageSteganography
	{
		internal ImageSteganographyPayloadType m_PayloadType;
		internal ImageInfo m_ImageInfo;
		internal PayloadHeader m_Header;
		protected internal int m_PayloadStartOffset;
		protected internal byte[] m_Payload;
		protected internal byte[] m_DecodedPayload;
		protected internal byte[] m_ImageData;
		protected internal int m_PayLoadSize;
		protected internal bool m_IsImageLoaded;
		protected internal int m_SteganographyBitsPerPixel;
		private int m_MinimumImageSize;
		private int m_MaxStartPosition;
		private int m_ChecksumMax;
		protected internal string m_FilePath = string.Empty;
		protected internal string m_EncryptionKeyID = string.Empty;
		private int m_LsbBitsPerPixel = 8;
		private short m_VersionLsb = 1;
		protected internal LicenseError m_LastError = new LicenseError(LicenseError.ERROR_NONE);

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="filePath">The fully qualified path to the image file.</param>
		/// <param name="encryptionKeyID">The encryption key ID.</param>
		internal ImageSteganography(string filePath, string encryptionKeyID)
		{
			m_ImageInfo = new ImageInfo();
			m_FilePath = filePath;
			m_EncryptionKeyID = encryptionKeyID;
		}

		/// <summary>
		/// Encode a hidden payload in bitmap induced pixels in memory.
		/// </summary>
		/// <param name="inBuffer">Data to be encoded.</param>
		/// <param name="inOffset">Start of the payload data to be encoded.</param>
		/// <param name="outBuffer">Pixel data containing the hidden data.</param>
		/// <param name="outOffset">Destination start offset in the outBuffer.</param>
		/// <param name="length">Number of bytes to encode into the outBuffer.</param>
		/// <returns>True if the payload data was encoded successfully, and false otherwise.</returns>
		protected virtual bool EncodePayloadLSB(byte[] inBuffer, int inOffset, ref byte[] outBuffer, int outOffset, int length)
		{
			if (inBuffer == null || outBuffer == null || inOffset + length > inBuffer.Length ||
			outOffset + (length * LsbBitsPerPixel) > outBuffer.Length)
			{
				m_LastError = new LicenseError(LicenseError.ERROR_INVALID_ARGUMENTS);
				return false;
			}

			// - Input buffer can have multiple bytes - 1 or more
			// - Output buffer must be at least 1 per byte of the Input buffer

			// From the first until the last byte of Data
			int inIndex = inOffset;
			int i = outOffset;
			for (inIndex = 0; inIndex < inBuffer.Length; inIndex++)
			{
				// Overwrite a chunk of the pixel data around the payload start offset.
				if (i > outBuffer.Length)
				{
					m_LastError = new LicenseError(LicenseError.ERROR_INVALID_ARGUMENTS);
					return false;
				}

				// Only look at bits 0..7.
				// Assumes that the temporary header encode into an even chunk of the pixel data.
				for (int bit = LsbBitsPerPixel - 1; bit >= 0; bit--)
				{
					// Do not disturb the existing data. Read it, clear it, or it with our current bit.
					if ((byte)(inBuffer[inIndex] & (int)Math.Pow(2, bit)) > 0)
						outBuffer[i] = (byte)(outBuffer[i] | 0x01);
					else
						outBuffer[i] = (byte)(outBuffer[i] & ~0x01);
					i++;
				}
			}

			return true;
		}

		/// <summary>
		/// Decode a hidden payload in memory.
		/// </summary>
		/// <param name="inBuffer">Data to be decoded containing a hidden payload.</param>
		/// <param name="inOffset">Start of the payload data to be decoded.</param>
		/// <param name="outBuffer">Decoded data.</param>
		/// <param name="outOffset">Destination start offset in the outBuffer.</param>
		/// <param name="length">Number of bytes to decode into the outBuffer.</param>
		/// <returns>True if the payload is decoded successfully, and false otherwise.</returns>
		protected virtual bool DecodePayloadLSB(byte[] inBuffer, int inOffset, ref byte[] outBuffer, int outOffset, int length)
		{
			if (inBuffer == null || outBuffer == null || inOffset + (length * LsbBitsPerPixel) > inBuffer.Length ||
			outOffset + length > outBuffer.Length)
			{
				m_LastError = new LicenseError(LicenseError.ERROR_INVALID_ARGUMENTS);
				return false;
			}

			// - Input buffer can have multiple bytes - 1 or more
			// - Output buffer must be at least 1 per byte of the Input buffer

			int inIndex = inOffset;
			for (int i = outOffset; i < outBuffer.Length; i++)
				for (int bit = LsbBitsPerPixel - 1; bit >= 0; bit--)
				{
					// Only look at bits 0..7. Do not disturb the existing data. 
					// Read it, clear it, or it with our current bit.
					if ((byte)(inBuffer[inIndex] & 0x01) > 0)
						outBuffer[i] = (byte)(outBuffer[i] | (byte)Math.Pow(2, bit));
					inIndex++;
				}
			return (true);
		}

		/// <summary>
		/// Reads the image file into memory.
		/// </summary>
		/// <returns>True if the image file is read successfully, and false otherwise.</returns>
		protected virtual bool ReadImage()
		{
			if (string.IsNullOrEmpty(m_FilePath) || !System.IO.File.Exists(m_FilePath))
			{
				m_LastError = new LicenseError(LicenseError.ERROR_COULD_NOT_OPEN_FILE);
				return false;
			}

			m_ImageInfo.FileLength = new System.IO.FileInfo(m_FilePath).Length;
			if (m_ImageInfo.FileLength < MinimumImageSize)
			{
				m_LastError = new LicenseError(LicenseError.ERROR_INSUFFICIENT_IMAGE_SIZE);
				return false;
			}

			m_ImageData = new byte[m_ImageInfo.FileLength];
			try
			{
				m_ImageData = System.IO.File.ReadAllBytes(m_FilePath);
			}
			catch (Exception ex)
			{
				m_LastError = new LicenseError(LicenseError.ERROR_COULD_NOT_READ_FILE, ex);
				return false;
			}

			m_IsImageLoaded = true;
			return true;
		}

		// Scans memory and identifies the payload start offset
		internal abstract bool ScanImage();

		// Determines the exact byte in the bmp pixel data where the data payload begins.
		internal abstract bool CalculateStartOffset();

		// Using the calculated start offset, attempt to read the payload from the file
		internal abstract bool ReadPayload();
		internal abstract bool WritePayload();
		internal abstract bool WritePayload(byte[] payload);
		internal abstract bool WritePayload(string payload);
		internal abstract bool DeletePayload();

		#region Internal Properties

		/// <summary>
		/// Minimum size of the image data.
		/// </summary>
		protected internal int MinimumImageSize
		{
			get { return m_MinimumImageSize; }
			set { m_MinimumImageSize = value; }
		}

		/// <summary>
		/// Maximum start position of the payload data in the image file.
		/// </summary>
		internal int MaxStartPosition
		{
			get { return m_MaxStartPosition; }
			set { m_MaxStartPosition = value; }
		}

		/// <summary>
		/// Describes the current held payload data, if any. This will only apply to decoded payloads, not payloads being written to a file.
		/// </summary>
		internal string DecodedPayloadString
		{
			get
			{
				if (m_DecodedPayload != null && m_PayloadType == ImageSteganographyPayloadType.String)
					return System.Text.Encoding.UTF8.GetString(m_DecodedPayload);
				else
					return string.Empty;
			}
		}

		/// <summary>
		/// The bits to encode per pixel.
		/// </summary>
		internal int LsbBitsPerPixel
		{
			get { return m_LsbBitsPerPixel; }
		}

		/// <summary>
		/// The LSB version number.
		/// </summary>
		internal short VersionLsb
		{
			get { return m_VersionLsb; }
		}

		/// <summary>
		/// Maximum number of bytes to identify corruption.
		/// </summary>
		internal int ChecksumMax
		{
			get { return m_ChecksumMax; }
			set { m_ChecksumMax = value; }
		}

		/// <summary>
		/// The last error.
		/// </summary>
		internal LicenseError LastError
		{
			get { return m_LastError; }
			set { m_LastError = value; }
		}
		#endregion
	}
}
