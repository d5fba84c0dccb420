namespace com.garravan.Client.Encryption {
    public enum EnvelopeUpgradeBehaviorOptions {
        RequireLatest = 0,
        AllowOlder = 1
    }

    public enum XmlRsaEncryptionOptions {
        OmitEncryption = 0,
        UseClientKey = 1,
        UseServerKey = 2,
        Default = 3
    }

    public enum XmlRsaSignatureOptions {
        OmitSignature = 0,
        UseClientKey = 1,
        UseServerKey = 2,
        EncryptionDefault = 1,
        DecryptionDefault = 2
    }
}
