global using LicenseInformation = LicenseInfo;

/// <summary>
/// Describes an author key envelope (also named LicenseInformation): a version 2 envelope carries the
/// extended (4096-bit) keys as well. Its value is the certificate type of the key it makes.
/// </summary>
internal enum LicenseInfo
{
    Standard = 0,
    Extended = 2
}
