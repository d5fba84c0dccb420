global using RecordKind = com.garravan.Client.Steg.Image.ImageSteganographyPayloadType;

namespace com.garravan.Client.Steg.Image
{
	/// <summary>
	/// The kind of a hidden payload (one byte of its header; RecordKind of RecordHeader).
	/// </summary>
	internal enum ImageSteganographyPayloadType : byte
	{
		String = 1,
		Binary = 2
	}
}
