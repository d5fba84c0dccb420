/*
 * Defines option enums for XML RSA encryption, signing, envelope upgrades, key format version and
 * algorithm choice. A global alias also makes the upgrade enum available project-wide as
 * XmlEnvelopeUpgradeBehavior. Many members are aliases that share one numeric value.
 */
global using XmlEnvelopeUpgradeBehavior = com.garravan.Client.Encryption.EnvelopeUpgradeBehaviorOptions;

namespace com.garravan.Client.Encryption {
    public enum EnvelopeUpgradeBehaviorOptions {
        RequireLatest = 0,
        AllowOlder = 1,
        /// <summary>
        /// UpgradeAndVerifyOldDocument equals AllowOlder (1), so at run time the two cannot be told
        /// apart and one switch cannot list both.
        /// </summary>
        UpgradeAndVerifyOldDocument = AllowOlder
    }

    // The author key is a pair: the client (private) key signs and decrypts, the server (public) key verifies and encrypts.
    public enum XmlRsaEncryptionOptions {
        OmitEncryption = 0,
        UseClientKey = 1,
        UseServerKey = 2,
        Default = 3,
        /// <summary>
        /// Every name from None through DecryptNone is 0, the same value as OmitEncryption.
        /// </summary>
        None = OmitEncryption,
        NoData = OmitEncryption,
        ConvertOnly = OmitEncryption,
        EncryptNone = OmitEncryption,
        DecryptNone = OmitEncryption,
        EncryptWithAuthorKeyOnly = UseClientKey,
        EncryptWithBothKeys = UseServerKey,
        DecryptWithAuthorKeyOnly = Default,
        Encrypt = Default
    }

    public enum XmlRsaSignatureOptions {
        OmitSignature = 0,
        UseClientKey = 1,
        UseServerKey = 2,
        /// <summary>
        /// EncryptionDefault is 1 and DecryptionDefault is 2, the same values as UseClientKey and
        /// UseServerKey.
        /// </summary>
        EncryptionDefault = 1,
        DecryptionDefault = 2,
        None = OmitSignature,
        DontSign = OmitSignature,
        DontVerify = OmitSignature,
        Sign = EncryptionDefault,
        SignWithAuthorKeyOnly = EncryptionDefault,
        VerifyWithAuthorKeyOnly = DecryptionDefault
    }

    public enum ProductKeyFormatVersion {
        Version1 = 1,
        Version2 = 2
    }

    public enum XmlRsaEncryptionAlgorithmType {
        Rsa = 0,
        Aes = 1
    }

    public enum XmlRsaAesValidationMode {
        None = 0,
        Validate = 1
    }
}
