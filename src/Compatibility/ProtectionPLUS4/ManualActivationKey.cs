/*
 * Turns a typed manual activation key back into two integers: a trigger code and a fixed value.
 * The constructor strips dashes and builds an AES key by repeating the bytes of the trigger code
 * seed. DecryptActivationKey decodes the text through the nested base-N KeyEncoder and trims the
 * bytes to an embedded length. It then splits off a trailing random section, builds the IV from
 * UserCode1 plus that section, decrypts, and reads the first eight plaintext bytes. The expected
 * order is: construct, call DecryptActivationKey, then Dispose, which drops the cipher so any
 * later decrypt fails and returns false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Security.Cryptography;
using static System.Math;

namespace com.garravan.Client.Compatibility.ProtectionPLUS4
{
    /// <summary>
    /// Owns one AES instance for its lifetime; Dispose releases it through ReleaseCipher.
    /// </summary>
    public class ManualActivationKey
        : IDisposable
    {
        /// <summary>
        /// Default 27-character digit alphabet: a character's position is its digit value, so the
        /// first character is the zero digit that the padded codec uses for padding.
        /// </summary>
        private const string m_DefaultUsableCharacters = "13456789BCDFGHJKLMNPQRTVWXY";

        private SymmetricAlgorithm m_Algorithm;
        private bool m_Disposed;

        private int m_TriggerCodeSeed;
        private int m_TriggerCode;
        private int m_TCFixedValue;
        private int m_UserCode1;
        private byte[] m_IV;
        private byte[] m_RandomIVSection;
        private byte[] m_AesKey;
        private string m_UsableCharacters;
        private string m_ActivationKey;

        /// <summary>
        /// The key is filled four bytes at a time by SetupAesKey, so this length must be a multiple
        /// of four and also a size AES accepts when the Key setter runs.
        /// </summary>
        private static int AesKeyLength
        {
            get { return LookupTables.GetInt(102); }
        }

        /// <summary>
        /// Number of bytes at the end of the decoded key that are moved into the IV rather than
        /// decrypted.
        /// </summary>
        private static int RandomSectionLength
        {
            get { return LookupTables.GetInt(2); }
        }

        public int TriggerCodeSeed
        {
            get { return m_TriggerCodeSeed; }
            set { m_TriggerCodeSeed = value; }
        }

        public int TriggerCode
        {
            get { return m_TriggerCode; }
            set { m_TriggerCode = value; }
        }

        public int TCFixedValue
        {
            get { return m_TCFixedValue; }
            set { m_TCFixedValue = value; }
        }

        public int UserCode1
        {
            get { return m_UserCode1; }
            set { m_UserCode1 = value; }
        }

        public byte[] IV
        {
            get { return m_IV; }
            set { m_IV = value; }
        }

        public byte[] RandomIVSection
        {
            get { return m_RandomIVSection; }
            set { m_RandomIVSection = value; }
        }

        public byte[] AesKey
        {
            get { return m_AesKey; }
            set { m_AesKey = value; }
        }

        public string UsableCharacters
        {
            get { return m_UsableCharacters; }
            set { m_UsableCharacters = value; }
        }

        /// <summary>
        /// Holds the key with every dash removed by the constructor; the decoder only accepts
        /// alphabet characters.
        /// </summary>
        public string ActivationKey
        {
            get { return m_ActivationKey; }
            private set { m_ActivationKey = value; }
        }

        public string ActivationKeyFormatted
        {
            get
            {
                if (string.IsNullOrEmpty(ActivationKey))
                {
                    return string.Empty;
                }

                // Inserts the looked-up separator after every fourth character, including after
                // the last group when the length is a multiple of four: "ABCDEFGH" becomes "ABCD",
                // separator, "EFGH", separator.
                string formatted = string.Empty;
                int groupLength = 0;
                string key = ActivationKey;
                for (int index = 0; index < key.Length; index += 1)
                {
                    char character = key[index];
                    formatted += character.ToString();
                    groupLength += 1;
                    if (groupLength != 4)
                    {
                        continue;
                    }
                    formatted += StringResources.LookupString(21381);
                    groupLength = 0;
                }
                return formatted;
            }
        }

        public ManualActivationKey(string activationKey, int triggerCodeSeed, int userCode1)
            : this(activationKey, triggerCodeSeed, userCode1, m_DefaultUsableCharacters)
        { }

        public ManualActivationKey(string activationKey, int triggerCodeSeed, int userCode1, string usableCharacters)
        {
            // The buffers are allocated before SetupAesKey runs, because it copies into AesKey in
            // place; a null activationKey throws at the Replace call.
            IV = new byte[16];
            RandomIVSection = new byte[RandomSectionLength];
            AesKey = new byte[AesKeyLength];
            activationKey = activationKey.Replace("-", "");
            ActivationKey = activationKey;
            TriggerCodeSeed = triggerCodeSeed;
            UserCode1 = userCode1;
            UsableCharacters = usableCharacters;
            m_Algorithm = new AesCryptoServiceProvider();
            SetupAesKey();
            m_Algorithm.Key = AesKey;
        }

        /// <summary>
        /// Tiles the four BitConverter bytes of TriggerCodeSeed across the key, so a 16-byte key
        /// holds the seed bytes four times over.
        /// </summary>
        private void SetupAesKey()
        {
            byte[] n = BitConverter.GetBytes(TriggerCodeSeed);

            for (int i = 0; i < AesKeyLength; i += 4)
            {
                Array.Copy(n, 0, AesKey, i, n.Length);
            }
        }

        /// <summary>
        /// Runs the cipher text through a CryptoStream with the current Key and IV; with the
        /// provider's default padding removed, the result is usually shorter than the input.
        /// </summary>
        internal virtual byte[] DecryptBlock(byte[] encryptedValue)
        {
            byte[] decryptedValue = new byte[encryptedValue.Length];

            using (var decryptor = m_Algorithm.CreateDecryptor())
            using (var input = new MemoryStream(encryptedValue))
            using (var output = new MemoryStream())
            using (var cryptoStream = new CryptoStream(input, decryptor, CryptoStreamMode.Read))
            {
                byte[] data = new byte[1024];
                // Copies the plaintext out in 1024-byte chunks until Read returns zero, so input
                // of any length is handled.
                int result = cryptoStream.Read(data, 0, data.Length);
                while (result > 0)
                {
                    output.Write(data, 0, result);
                    result = cryptoStream.Read(data, 0, data.Length);
                }
                cryptoStream.Flush();
                decryptedValue = output.ToArray();
            }

            return decryptedValue;
        }

        /// <summary>
        /// Clears the key material and nulls the field; afterwards, setting the IV in
        /// DecryptActivationKey throws, and that call returns false.
        /// </summary>
        internal virtual void ReleaseCipher()
        {
            if (m_Algorithm != null)
            {
                m_Algorithm.Clear();
                m_Algorithm = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The flag makes repeated Dispose calls release the cipher only once.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!m_Disposed)
            {
                ReleaseCipher();
            }
            m_Disposed = true;
        }

        /// <summary>
        /// Results are returned only through the out parameters; the TriggerCode and TCFixedValue
        /// properties are not updated here. Any exception, including an invalid character, a short
        /// buffer or a padding error from a wrong seed or user code, yields false with both outputs
        /// zero.
        /// </summary>
        public bool DecryptActivationKey(out int triggerCode, out int tcFixedValue)
        {
            int dataLength = 0;
            byte[] decoded;
            int index;
            byte[] buffer;
            byte[] cipherText;
            try
            {
                var encoder
                    = new KeyEncoder(UsableCharacters, CodecMode.Ordered, true);

                decoded = encoder.Decode(ActivationKey);
                // Scans from the end for the last nonzero byte, skipping trailing zeros from sign
                // bytes or padding. That byte's value is taken as the cipher text length, and
                // index 0 is never examined.
                for (index = decoded.Length - 1; index > 0; index -= 1)
                {
                    if (decoded[index] != 0)
                    {
                        dataLength = decoded[index];
                        break;
                    }
                }
                // Keeps only the first dataLength plus RandomSectionLength bytes, which drops the
                // length byte and anything after it. If dataLength is, say, 16, then 16 cipher
                // bytes and the random section remain. A length too large for the array throws in
                // Array.Copy.
                if (dataLength > 0 && dataLength < decoded.Length)
                {
                    buffer = new byte[dataLength + RandomSectionLength];
                    Array.Copy(decoded, 0, buffer, 0, dataLength + RandomSectionLength);
                    decoded = new byte[dataLength + RandomSectionLength];
                    Array.Copy(buffer, 0, decoded, 0, dataLength + RandomSectionLength);
                }
                // After trimming, the cipher text is everything before the last
                // RandomSectionLength bytes, and those last bytes become the random IV section.
                cipherText = new byte[decoded.Length - RandomSectionLength];
                Array.Copy(decoded, decoded.Length - RandomSectionLength, RandomIVSection, 0, RandomSectionLength);
                Array.Copy(decoded, 0, cipherText, 0, cipherText.Length);
                byte[] userCodeBytes = BitConverter.GetBytes(UserCode1);
                // Fills the 16-byte IV with the four UserCode1 bytes at fixed offsets, so a key
                // decrypts correctly only with the matching user code.
                Array.Copy(userCodeBytes, 0, IV, 0, 4);
                Array.Copy(userCodeBytes, 0, IV, 4, 4);
                Array.Copy(userCodeBytes, 0, IV, 8, 4);
                Array.Copy(userCodeBytes, 0, IV, LookupTables.GetInt(43), 4);
                // The random section is copied last, so it overwrites any user-code bytes at the
                // offsets it covers.
                Array.Copy(RandomIVSection, 0, IV, LookupTables.GetInt(1109), RandomSectionLength);
                m_Algorithm.IV = IV;
                // The plaintext must hold at least eight bytes, or the copies below throw and the
                // method returns false.
                byte[] plainText = DecryptBlock(cipherText);
                byte[] triggerCodeBytes = new byte[4];
                byte[] fixedValueBytes = new byte[4];
                // Bytes 0–3 give the trigger code and bytes 4–7 the fixed value, both in
                // BitConverter's machine byte order.
                Array.Copy(plainText, 0, triggerCodeBytes, 0, 4);
                Array.Copy(plainText, 4, fixedValueBytes, 0, 4);
                triggerCode = BitConverter.ToInt32(triggerCodeBytes, 0);
                tcFixedValue = BitConverter.ToInt32(fixedValueBytes, 0);
            }
            catch (Exception)
            {
                triggerCode = 0;
                tcFixedValue = 0;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Ordered places the most significant digit first in the text; Reversed places it last.
        /// </summary>
        internal enum CodecMode
        {
            Ordered = 0,
            Reversed = 1,
        }

        /// <summary>
        /// Converts between byte arrays, read as unsigned little-endian numbers, and strings of
        /// digits in base N, where N is the alphabet size.
        /// </summary>
        internal class KeyEncoder
        {
            private const int BYTE_SIZE_BITS = 8;

            private readonly string m_Characters;
            /// <summary>
            /// Bits carried by one character, log2(N); about 4.75 for the default 27-character
            /// alphabet.
            /// </summary>
            private readonly double m_LogOfCharacterSetSize;
            private readonly BigInteger m_CharacterLength;
            private readonly CodecMode m_Mode;

            private readonly bool m_Padded;

            public int CharacterCount
            {
                get { return m_Characters.Length; }
            }


            public CodecMode Mode
            {
                get { return m_Mode; }
            }

            public bool IsPadded
            {
                get { return m_Padded; }
            }

            public override string ToString()
            {
                return string.Format("NumChars: {0} - Characters: {1}", CharacterCount.ToString(), m_Characters);
            }


            public KeyEncoder(string characters, CodecMode mode = CodecMode.Ordered, bool padded = false)
            {
                int numberOfChars = characters.Length;
                m_Characters = characters;
                m_CharacterLength = new BigInteger(numberOfChars);
                m_LogOfCharacterSetSize = Log(numberOfChars, 2);
                m_Mode = mode;
                m_Padded = padded;
            }


            /// <summary>
            /// Characters needed for a byte count: 16 bytes with the default alphabet give ceil(128
            /// / 4.75) = 27.
            /// </summary>
            private int RequiredCapacity(int length)
            {
                                return (int)Ceiling((length * BYTE_SIZE_BITS) / m_LogOfCharacterSetSize);
            }

            /// <summary>
            /// Bytes needed for a character count: 3 characters give ceil(3 × 4.75 / 8) = 2.
            /// </summary>
            private int RequiredParitySize(int length)
            {
                                return (int)Ceiling((length * m_LogOfCharacterSetSize) / BYTE_SIZE_BITS);
            }


            public string Encode(byte[] data)
            {
                if (data.Length == 0)
                {
                    return string.Empty;
                }

                // Capacity is set to the required character count, and the padding loop below
                // reads it back as its target length.
                List<char> characters = new List<char>(RequiredCapacity(data.Length));

                // Add an extra zero byte at the end so the value is not read as negative
                if ((data[data.Length - 1] & 0xFF) > 127)
                {
                    Array.Resize(ref data, data.Length + 1);
                }

                // Convert the bytes to a BigInteger and then convert it to characters
                BigInteger intData = new BigInteger(data);
                BigInteger remainder;

                while (!intData.IsZero)
                {
                    // Each DivRem yields the least significant digit first, so the list is built
                    // in reverse order.
                    intData = BigInteger.DivRem(intData, m_CharacterLength, out remainder);

                    int index = Abs((int)remainder);

                    characters.Add(m_Characters[index]);
                }

                // For appearance, pad the string with the first character in the set until the length reaches the required capacity
                if (m_Padded)
                {
                    // Zero-digit characters are added at the most significant end, so the padding
                    // does not change the encoded value. An all-zero input gives only padding.
                    for (int i = characters.Count; i < characters.Capacity; i += 1)
                    {
                        characters.Add(m_Characters[0]);
                    }
                }

                // Flip the characters so our string is in the correct order as we built it in reverse
                if (m_Mode == CodecMode.Ordered)
                {
                    // Reversed mode skips this step and keeps the least significant digit first.
                    characters.Reverse();
                }

                return new string(characters.ToArray());
            }

            /// <summary>
            /// Adds zero bytes at the high end of the little-endian array to make up for stripped
            /// zero-digit characters, sized by RequiredParitySize.
            /// </summary>
            private void ConvertToBaseN(ref byte[] bytes, int extraChars)
            {
                if (extraChars > 0)
                {
                    int newSize = bytes.Length + RequiredParitySize(extraChars);
                    Array.Resize(ref bytes, newSize);
                }
            }

            /// <summary>
            /// Horner evaluation from the start index onward, with the first character most
            /// significant; a character outside the alphabet returns null.
            /// </summary>
            private byte[] ConvertFromBaseN(string str, int start = 0)
            {
                BigInteger finalValue = new BigInteger();

                for (int index = start; index < str.Length; index += 1)
                {
                    int val = m_Characters.IndexOf(str[index]);
                    if (val < 0) return null; // Not valid in our character set
                    finalValue = (finalValue * m_CharacterLength) + val;
                }

                // ToByteArray is little-endian two's complement, so it can add a trailing zero
                // sign byte; the caller's scan for the last nonzero byte skips it.
                return finalValue.ToByteArray();
            }

            /// <summary>
            /// Counts leading zero-digit characters, decodes the rest, and then extends the bytes.
            /// For example, three leading pad characters with the default alphabet add two zero
            /// bytes.
            /// </summary>
            private byte[] Rebase(string str)
            {
                byte[] bytes = null;
                int extraChars = 0;
                int startIndex = 0;
                while (startIndex < str.Length)
                {
                    if (str[startIndex] != m_Characters[0])
                        break;

                    startIndex += 1;
                    extraChars += 1;
                }

                bytes = ConvertFromBaseN(str, extraChars); // Process the remaining characters
                ConvertToBaseN(ref bytes, extraChars);
                return bytes;
            }

            /// <summary>
            /// Mirror of ConvertFromBaseN: it evaluates from the end backward, skipping the given
            /// number of trailing characters, so the last character is most significant.
            /// </summary>
            private byte[] ConvertFromBaseNRev(string str, int skip = 0)
            {
                BigInteger finalValue = new BigInteger();

                for (int index = str.Length - 1 - skip; index >= 0; index -= 1)
                {
                    int val = m_Characters.IndexOf(str[index]);
                    if (val < 0) return null; // Not valid in our character set
                    finalValue = (finalValue * m_CharacterLength) + val;
                }

                return finalValue.ToByteArray();
            }

            /// <summary>
            /// Counts trailing zero-digit characters, since in Reversed mode the padding sits at
            /// the end of the text.
            /// </summary>
            private byte[] RebaseRev(string str)
            {
                byte[] bytes = null;
                int extraChars = 0;
                int index = str.Length - 1;
                while (index >= 0)
                {
                    if (str[index] != m_Characters[0])
                        break;

                    index -= 1;
                    extraChars += 1;
                }

                bytes = ConvertFromBaseNRev(str, extraChars); // Process the remaining characters
                ConvertToBaseN(ref bytes, extraChars);
                return bytes;
            }


            /// <summary>
            /// Chooses the decoder from the mode and padding, matching how Encode orders digits and
            /// where it places padding.
            /// </summary>
            public byte[] Decode(string str)
            {
                if (m_Mode == CodecMode.Reversed)
                {
                    if (!m_Padded)
                    {
                        return ConvertFromBaseNRev(str, 0);
                    }
                    return RebaseRev(str);
                }
                if (!m_Padded)
                {
                    return ConvertFromBaseN(str, 0);
                }
                return Rebase(str);
            }

        }

    }
}
