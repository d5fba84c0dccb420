namespace com.garravan.Client.Steg.Image
{
	/// <summary>
	/// The header of a hidden payload: RecordHeader under the names the steganography classes use
	/// (checksum = identifier, LSB version = flags, payload type = kind, payload length = length).
	/// </summary>
	internal class PayloadHeader : RecordHeader
	{
		internal PayloadHeader(int checksum, short versionLsb, ImageSteganographyPayloadType payloadType, int payloadLength)
			: base(checksum, versionLsb, payloadType, payloadLength)
		{
		}

		internal PayloadHeader(byte[] data)
			: base(data)
		{
		}

		internal static int HeaderByteSize
		{
			get { return Size; }
		}

		internal int Checksum
		{
			get { return Identifier; }
			set { Identifier = value; }
		}

		internal ImageSteganographyPayloadType PayloadType
		{
			get { return Kind; }
		}

		internal int PayloadLength
		{
			get { return Length; }
		}

		internal byte[] ToArray()
		{
			return ToBytes();
		}
	}
}
