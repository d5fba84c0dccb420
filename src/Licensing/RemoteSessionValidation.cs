/*
 * Fails on one platform kind, chosen through LookupTables, when a system metric read through
 * RegistryNative is nonzero, and records this as the TerminalServices flag.
 */
using System;

namespace com.garravan.Client.Licensing
{
	public class RemoteSessionValidation : SystemValidation
	{
		[System.Flags]
		public enum RemoteSessionTypes
		{
			None = 0,
			TerminalServices = 1
		}

		/// <summary>
		/// Flags are only ever added, and no call clears them, so IsRemoteSession stays true once
		/// it has been set.
		/// </summary>
		private RemoteSessionTypes rType;
		
		public override bool Validate ()
		{
			lastError = new LicenseError(0);
			if (LookupTables.GetInt(20) == (int)PlatformInfo.PlatformKind)
			{
				if (RegistryNative.GetSystemMetrics(LookupTables.GetInt(220)) != 0)
				{
					rType |= RemoteSessionTypes.TerminalServices;
					lastError = new LicenseError(LookupTables.GetInt(1162));
					return false;
				}
			}
			return true;
		}

		public bool IsRemoteSession 
		{
			get { return rType != RemoteSessionTypes.None; }
		}
		
		public RemoteSessionTypes Type 
		{
			get { return rType; }
		}
	}
}
