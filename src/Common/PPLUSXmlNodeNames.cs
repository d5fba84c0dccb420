/// <summary>
/// XML names of the AES (legacy, v4.1-style) document format: the AES key and IV are kept, RSA-encrypted,
/// in an author element appended to the signed document; the AES-encrypted element becomes an EncryptedData
/// element naming the original element in its Name attribute.
/// </summary>
internal static class PPLUSXmlNodeNames
{
    internal const string EncryptedKey_Node = "EncryptedData";
    internal const string EncryptedData_Node = "AuthorSig";
    internal const string Author_Signature_Node = "AuthorSig";
    internal const string Name_Attribute = "Name";
}
