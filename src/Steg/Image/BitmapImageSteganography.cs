using System;
using System.Security.Cryptography;
using com.garravan.Client.Licensing;

namespace com.garravan.Client.Steg.Image
{
	/// <summary>
	/// Provides steganography for a bitmap file using the LSB method.
	/// </summary>
	internal class BitmapImageSteganography : ImageSteganography
	{
		internal BitmapImageSteganography(string filePath, string encryptionKeyID)
			: base(filePath, encryptionKeyID)
		{
			MinimumImageSize = 50 * 1024; //50K min
			MaxStartPosition = 1000;
			ChecksumMax = 1000;
		}

		/// <summary>
		/// Scans a file and attempts to read the bitmap header.
		/// </summary>
		/// <returns>True if the file is opened successfully and the header is read, and false otherwise.</returns>
		internal override bool ScanImage()
		{
			int compressionMethod = 0;

			if (!m_IsImageLoaded)
			{
				if (!ReadImage())
				{
					return false;
				}
			}

			try
			{
				using (System.IO.MemoryStream ms = new System.IO.MemoryStream(m_ImageData))
				{
					using (System.IO.BinaryReader br = new System.IO.BinaryReader(ms))
					{
						br.BaseStream.Seek(0, System.IO.SeekOrigin.Begin);

						br.BaseStream.Seek(10, System.IO.SeekOrigin.Begin);
						m_ImageInfo.PixelDataStart = br.ReadInt32();

						br.BaseStream.Seek(18, System.IO.SeekOrigin.Begin);
						m_ImageInfo.Width = br.ReadInt32();

						m_ImageInfo.Height = br.ReadInt32();

						br.BaseStream.Seek(28, System.IO.SeekOrigin.Begin);
						m_ImageInfo.BitsPerPixel = br.ReadInt16();

						compressionMethod = br.ReadInt32();
					}
				}
			}
			catch (Exception ex)
			{
				m_LastError = new LicenseError(LicenseError.ERROR_INVALID_IMAGE, ex);
				return false;
			}

			if ((m_ImageInfo.Width <= 0) || (m_ImageInfo.Height <= 0) || (m_ImageInfo.BitsPerPixel == 0) || (m_ImageInfo.PixelDataStart >= m_ImageInfo.FileLength) || (m_ImageInfo.PixelDataLength <= 0) || (m_ImageInfo.PixelDataLength > m_ImageInfo.FileLength) || (compressionMethod != 0))
			{
				m_LastError = new LicenseError(LicenseError.ERROR_INVALID_IMAGE);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Determines the start of the hidden payload.
		/// </summary>
		/// <returns>True if the hidden payload data start point is identified, and false otherwise.</returns>
		internal override bool CalculateStartOffset()
		{
			if (!m_IsImageLoaded || m_ImageInfo.PixelDataStart <= 0 || string.IsNullOrEmpty(m_EncryptionKeyID))
			{
				m_LastError = new LicenseError(LicenseError.ERROR_COULD_NOT_OPEN_FILE);
				return false;
			}

			byte[] hashBuffer = new byte[m_EncryptionKeyID.Length + 12];
			System.Array.Copy(System.Text.Encoding.UTF8.GetBytes(m_EncryptionKeyID), 0, hashBuffer, 12, m_EncryptionKeyID.Length);

			try
			{
				// There's so much variance in these values across image files that this alone appears fairly unique.
				System.Array.Copy(BitConverter.GetBytes(m_ImageInfo.FileLength), 0, hashBuffer, 0, 4);
				System.Array.Copy(BitConverter.GetBytes(m_ImageInfo.Width), 0, hashBuffer, 4, 4);
				System.Array.Copy(BitConverter.GetBytes(m_ImageInfo.Height), 0, hashBuffer, 8, 4);
			}
			catch (Exception)
			{
				m_LastError = new LicenseError(LicenseError.ERROR_INVALID_IMAGE);
				return false;
			}

			//SHA1 provides cryptographic level randomness across the key 
			SHA1Managed sha1 = new SHA1Managed();
			byte[] hash = sha1.ComputeHash(hashBuffer);
			uint first4Bytes = ((uint)hash[3] << 24 | (uint)hash[2] << 16 | (uint)hash[1] << 8 | hash[0]);

			m_PayloadStartOffset = (int)((long)first4Bytes % MaxStartPosition);
			return (true);
		}

		/// <summary>
		/// Attempts to read and decode the hidden payload.
		/// </summary>
		/// <returns>True if the hidden payload is read and decoded, and false otherwise.</returns>
		internal override bool ReadPayload()
		{
			if (!m_IsImageLoaded)
			{
				if (!ReadImage())
				{
					return false;
				}
			}

			if (!ScanImage())
			{
				return false;
			}

			if (!CalculateStartOffset())
				return false;

			if (m_PayloadStartOffset + m_ImageInfo.PixelDataStart > m_ImageInfo.FileLength)
			{
				m_LastError = new LicenseError(LicenseError.ERROR_INSUFFICIENT_IMAGE_SIZE);
				return false;
			}

			byte[] imgPayloadHeaderData = new byte[PayloadHeader.HeaderByteSize];
			if (!DecodePayloadLSB(m_ImageData, m_ImageInfo.PixelDataStart + m_PayloadStartOffset, ref imgPayloadHeaderData, 0, PayloadHeader.HeaderByteSize))
			{
				m_LastError = new LicenseError(LicenseError.ERROR_COULD_NOT_LOAD_LICENSE);
				return false;
			}

			m_Header = new PayloadHeader(imgPayloadHeaderData);

			if ((m_Header.PayloadLength <= 0) || (m_Header.PayloadLength > (m_ImageInfo.PixelDataLength - m_PayloadStartOffset - PayloadHeader.HeaderByteSize)) || ((m_Header.PayloadType != ImageSteganographyPayloadType.String) && (m_Header.PayloadType != ImageSteganographyPayloadType.Binary)))
			{
				m_LastError = new LicenseError(LicenseError.ERROR_COULD_NOT_LOAD_LICENSE);
				return false;
			}

			m_PayloadType = m_Header.PayloadType;
			m_DecodedPayload = new byte[m_Header.PayloadLength];
			if (!DecodePayloadLSB(m_ImageData, m_ImageInfo.PixelDataStart + m_PayloadStartOffset + (PayloadHeader.HeaderByteSize * LsbBitsPerPixel), ref m_DecodedPayload, 0, m_Header.PayloadLength))
			{
				m_LastError = new LicenseError(LicenseError.ERROR_DECRYPTION_FAILED);
				return false;
			}

			int checksumLen = m_Header.PayloadLength < ChecksumMax ? m_Header.PayloadLength : ChecksumMax;
			int checksum = 0;
			for (int filepos = 0; filepos < checksumLen; filepos++)
				checksum += m_DecodedPayload[filepos];

			if (m_Header.Checksum != checksum)
			{
				m_LastError = new LicenseError(LicenseError.ERROR_COULD_NOT_LOAD_LICENSE);
				return false;
			}

			return (true);
		}

		/// <summary>
		/// Encodes a hidden payload in the image file.
		/// </summary>
		/// <param name="payload">The hidden payload.</param>
		/// <returns>True if the hidden payload is encoded successfully, and false otherwise.</returns>
		internal override bool WritePayload(byte[] payload)
		{
			m_Payload = payload;
			m_PayloadType = ImageSteganographyPayloadType.Binary;
			return WritePayload();
		}

		/// <summary>
		/// Encodes a hidden payload in the image file.
		/// </summary>
		/// <param name="payload">The hidden payload.</param>
		/// <returns>True if the hidden payload is encoded successfully, and false otherwise.</returns>
		internal override bool WritePayload(string payload)
		{
			try
			{
				m_Payload = System.Text.Encoding.UTF8.GetBytes(payload);
				m_PayloadType = ImageSteganographyPayloadType.String;
			}
			catch (Exception ex)
			{
				m_LastError = new LicenseError(LicenseError.ERROR_INVALID_DATA, ex);
				return false;
			}

			return WritePayload();
		}

		/// <summary>
		/// Encodes a hidden payload in the image file.
		/// </summary>
		/// <returns>True if the hidden payload is encoded successfully, and false otherwise.</returns>
		internal override bool WritePayload()
		{
			if (!m_IsImageLoaded)
			{
				if (!ReadImage())
				{
					return false;
				}
			}

			if (m_Payload == null || string.IsNullOrEmpty(m_EncryptionKeyID))
			{
				m_LastError = new LicenseError(LicenseError.ERROR_INVALID_DATA);
				return false;
			}

			if (!ScanImage())
			{
				return false;
			}

			if (m_ImageInfo.FileLength < MinimumImageSize)
			{
				m_LastError = new LicenseError(LicenseError.ERROR_INSUFFICIENT_IMAGE_SIZE);
				return false;
			}

			if ((PayloadHeader.HeaderByteSize + m_Payload.Length) * LsbBitsPerPixel > m_ImageInfo.PixelDataLength)
			{
				m_LastError = new LicenseError(LicenseError.ERROR_INSUFFICIENT_IMAGE_SIZE);
				return false;
			}

			if (!CalculateStartOffset())
			{
				return false;
			}

			if (m_PayloadStartOffset + m_ImageInfo.PixelDataStart + PayloadHeader.HeaderByteSize + m_Payload.Length > m_ImageInfo.PixelDataLength)
			{
				m_LastError = new LicenseError(LicenseError.ERROR_INSUFFICIENT_IMAGE_SIZE);
				return false;
			}

			m_Header = new PayloadHeader(0, VersionLsb, m_PayloadType, m_Payload.Length);

			int checksumLen = m_Payload.Length < ChecksumMax ? m_Payload.Length : ChecksumMax;
			for (int filepos = 0; filepos < checksumLen; filepos++)
				m_Header.Checksum += m_Payload[filepos];

			byte[] tempHeader = m_Header.ToArray();
			if (tempHeader == null)
			{
				m_LastError = new LicenseError(LicenseError.ERROR_ENCRYPTION_FAILED);
				return false;
			}

			if (!EncodePayloadLSB(tempHeader, 0, ref m_ImageData, m_ImageInfo.PixelDataStart + m_PayloadStartOffset, tempHeader.Length))
			{
				m_LastError = new LicenseError(LicenseError.ERROR_ENCRYPTION_FAILED);
				return false;
			}

			if (!EncodePayloadLSB(m_Payload, 0, ref m_ImageData, m_ImageInfo.PixelDataStart + m_PayloadStartOffset + (tempHeader.Length * LsbBitsPerPixel), m_Payload.Length))
			{
				m_LastError = new LicenseError(LicenseError.ERROR_ENCRYPTION_FAILED);
				return false;
			}

			System.DateTime lastWriteTime = DateTime.MinValue;
			try
			{
				lastWriteTime = System.IO.File.GetLastWriteTime(m_FilePath);
			}
			catch
			{
				// Ignore
			}

			try
			{
				System.IO.File.WriteAllBytes(m_FilePath, m_ImageData);
			}
			catch (Exception ex)
			{
				m_LastError = new LicenseError(LicenseError.ERROR_COULD_NOT_WRITE_FILE, ex);
				return false;
			}

			if (lastWriteTime != DateTime.MinValue)
				System.IO.File.SetLastWriteTime(m_FilePath, lastWriteTime);

			return true;
		}

		/// <summary>
		/// Deletes a hidden payload in the image file.
		/// </summary>
		/// <returns>True if the hidden payload is deleted successfully, and false otherwise.</returns>
		internal override bool DeletePayload()
		{
			if (!m_IsImageLoaded)
			{
				if (!ReadImage())
				{
					return false;
				}
			}

			if (!ScanImage())
			{
				return false;
			}

			if (!CalculateStartOffset())
			{
				return false;
			}

			if (m_PayloadStartOffset + m_ImageInfo.PixelDataStart > m_ImageInfo.FileLength)
			{
				m_LastError = new LicenseError(LicenseError.ERROR_INVALID_IMAGE);
				return false;
			}

			byte[] tempHeader = new byte[PayloadHeader.HeaderByteSize];

			if (!EncodePayloadLSB(tempHeader, 0, ref m_ImageData, m_ImageInfo.PixelDataStart + m_PayloadStartOffset, tempHeader.Length))
			{
				m_LastError = new LicenseError(LicenseError.ERROR_ENCRYPTION_FAILED);
				return false;
			}

			try
			{
				System.IO.File.WriteAllBytes(m_FilePath, m_ImageData);
			}
			catch (Exception ex)
			{
				m_LastError = new LicenseError(LicenseError.ERROR_COULD_NOT_WRITE_FILE, ex);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Determines if a file is a bitmap file.
		/// </summary>
		/// <param name="path">The path to the file.</param>
		/// <returns>True if the file is a bitmap file, and false otherwise.</returns>
		internal static bool IsBitmap(string path)
		{
			string signature = string.Empty;
			try
			{
				string extension = System.IO.Path.GetExtension(path);
				if (string.IsNullOrEmpty(extension) || (!extension.Equals(".bmp", StringComparison.OrdinalIgnoreCase)))
					return false;

				using (System.IO.BinaryReader reader = new System.IO.BinaryReader(new System.IO.StreamReader(path).BaseStream))
				{
					byte[] registerBytes = reader.ReadBytes(2); // 2 bytes = 16 bits
					signature = System.Text.Encoding.ASCII.GetString(registerBytes);
				}
			}
			catch (Exception)
			{
				return false;
			}

			return signature.Equals("BM");
		}
	}
}
