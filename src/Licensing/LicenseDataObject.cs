/*
 * Base for the license records, holding the editable flag that their setters check through
 * EnsureEditable.
 */
using System;

namespace com.garravan.Client.Licensing
{
	public abstract class LicenseDataObject
	{
		private bool isEditable;

		internal bool dataSet;

		internal bool IsEditable
		{
			get
			{
				return isEditable;
			}
			set
			{
				isEditable = value;
			}
		}

		internal virtual void EnsureEditable()
		{
			if (!IsEditable)
			{
				throw new InvalidOperationException(StringResources.LookupString(63338));
			}
		}
	}
}
