/*
 * Base for every check: subclasses implement Validate and report failure details through
 * lastError, which starts as code 0.
 */
namespace com.garravan.Client.Licensing
{
	public abstract class SystemValidation
	{		
		internal LicenseError lastError = new LicenseError (0);
		
		public virtual LicenseError LastError
		{
			get {
				return lastError;
			}

			set {
				lastError = value;
			}
		}

		public abstract bool Validate();
	}
}
