using com.garravan.Client.Steg.Image;

namespace com.garravan.Client.Licensing
{
	/// <summary>
	/// A license kept hidden in a bitmap image (an image alias or an image license file): the text is written
	/// into the image's pixels at an offset that the encryption key ID gives.
	/// </summary>
	internal class LicenseFile : BitmapImageSteganography
	{
		/// <summary>
		/// Opens the image and reads the license it hides, if any (LastError tells why not).
		/// </summary>
		/// <param name="filePath">The bitmap file.</param>
		/// <param name="encryptionKeyID">The author key's encryption key ID.</param>
		internal LicenseFile(string filePath, string encryptionKeyID)
			: base(filePath, encryptionKeyID)
		{
			Load();
		}

		/// <summary>
		/// True if the file is a bitmap image, which keeps its license hidden.
		/// </summary>
		internal static bool IsEncryptedFile(string path)
		{
			return IsBitmap(path);
		}

		internal bool Load()
		{
			return ReadPayload();
		}

		internal string ProductKeyData
		{
			get { return DecodedPayloadString; }
		}

		internal string ImageData
		{
			get { return DecodedPayloadString; }
		}

		internal bool Save(string license)
		{
			return WritePayload(license);
		}

		internal bool Delete()
		{
			return DeletePayload();
		}
	}
}
