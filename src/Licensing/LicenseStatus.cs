namespace com.garravan.Client.Licensing
{
	/// <summary>
	/// The argument errors the activation requests report before anything is sent.
	/// </summary>
	public static class LicenseStatus
	{
		public const int AccessIDIsRequired = LicenseError.ERROR_INVALID_ARGUMENTS;
		public const int InstallationIDIsRequired = LicenseError.ERROR_INSTALLATIONID_REQUIRED;
	}
}
