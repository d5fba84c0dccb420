using System;
using System.Collections.Generic;

namespace com.garravan.Client.Licensing
{
	public class TpmIdentifierAlgorithm : SystemIdentifierAlgorithm
	{
		protected const string thisAlgorithmId = "Tpm";
		
		public TpmIdentifierAlgorithm () : base("Tpm")
		{

		}
		
		/// <summary>
		/// Returns an empty list if the TPM or OS is unsupported, ownership fails, no digest
		/// results, or anything throws. Callers cannot tell these cases apart.
		/// </summary>
		public override List<SystemIdentifier> GetIdentifiers()
		{
			List <SystemIdentifier> identifiers = new List<SystemIdentifier> ();

			// The using block disposes the device on every path, including the early returns.
			using (var tpmObj = new TpmDevice ()) 
			{
				try
				{
					// check TPM existence
					if (!tpmObj.IsSystemTpmCompatible ()) {
						return identifiers;
					}

					// check the operating system capability
					if (!tpmObj.IsOperationSystemTpmCompatible ()) {
						return identifiers;
					}
					
					// now attempt to take ownership
					if (!tpmObj.TakeOwnership (true, true)) {
						return identifiers;
					}

					// get the digest, which might be empty
					string digest = tpmObj.GenerateKeyDigest ();
					if (!String.IsNullOrEmpty(digest))
					{
						// add the identifier
						TpmIdentifier identifier = new TpmIdentifier ("GeneratedKeyHash", digest);
						identifiers.Add (identifier);
					}
				}
				catch
				{
				}
			}

			return identifiers;
		}
	}
}
