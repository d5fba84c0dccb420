/*
 * Sends registration details for a license as a POST web-form call, adding each value to the
 * request as a header. CallWebForm requires LicenseID and Password and adds headers only for the
 * optional contact fields that are not empty. It also packs the three boolean options into a
 * single flag string before the base class sends the request. The reply must contain a result code
 * that parses as an integer. Only zero counts as success; any other code is handed on as
 * AutomationClientErrorCode.
 */
using System;
using System.Text;
using System.Xml;
using com.garravan.Client.WebService;
namespace com.garravan.Client.Compatibility.ProtectionPLUS4
{
	public class PostRegData : AutomationClientWebFormCall
	{
		private int _licenseID;
		/// <summary>
		/// Unlike the other text fields, this one starts as null. CallWebForm rejects null and
		/// empty alike, so a caller must always set it.
		/// </summary>
		private string _password;
		private string _companyName = "";
		private string _firstName = "";
		private string _lastName = "";
		private string _address1 = "";
		private string _address2 = "";
		private string _city = "";
		private string _stateProvince = "";
		private string _postalCode = "";
		private string _country = "";
		private string _phone = "";
		private string _fax = "";
		private string _email = "";
		/// <summary>
		/// These three options are not sent as headers of their own. Each one sets a single
		/// position in the flag string built by CallWebForm.
		/// </summary>
		private bool _overwrite;
		private bool _notifyProduct;
		private bool _notifyPartners;
		public int LicenseID
		{
			get
			{
				return this._licenseID;
			}
			set
			{
				this._licenseID = value;
			}
		}
		public string Password
		{
			get
			{
				return this._password;
			}
			set
			{
				this._password = value;
			}
		}
		public string CompanyName
		{
			get
			{
				return this._companyName;
			}
			set
			{
				this._companyName = value;
			}
		}
		public string FirstName
		{
			get
			{
				return this._firstName;
			}
			set
			{
				this._firstName = value;
			}
		}
		public string LastName
		{
			get
			{
				return this._lastName;
			}
			set
			{
				this._lastName = value;
			}
		}
		public string Address1
		{
			get
			{
				return this._address1;
			}
			set
			{
				this._address1 = value;
			}
		}
		public string Address2
		{
			get
			{
				return this._address2;
			}
			set
			{
				this._address2 = value;
			}
		}
		public string City
		{
			get
			{
				return this._city;
			}
			set
			{
				this._city = value;
			}
		}
		public string StateProvince
		{
			get
			{
				return this._stateProvince;
			}
			set
			{
				this._stateProvince = value;
			}
		}
		public string PostalCode
		{
			get
			{
				return this._postalCode;
			}
			set
			{
				this._postalCode = value;
			}
		}
		public string Country
		{
			get
			{
				return this._country;
			}
			set
			{
				this._country = value;
			}
		}
		public string Phone
		{
			get
			{
				return this._phone;
			}
			set
			{
				this._phone = value;
			}
		}
		public string Fax
		{
			get
			{
				return this._fax;
			}
			set
			{
				this._fax = value;
			}
		}
		public string Email
		{
			get
			{
				return this._email;
			}
			set
			{
				this._email = value;
			}
		}
		public bool Overwrite
		{
			get
			{
				return this._overwrite;
			}
			set
			{
				this._overwrite = value;
			}
		}
		public bool NotifyProduct
		{
			get
			{
				return this._notifyProduct;
			}
			set
			{
				this._notifyProduct = value;
			}
		}
		public bool NotifyPartners
		{
			get
			{
				return this._notifyPartners;
			}
			set
			{
				this._notifyPartners = value;
			}
		}
		/// <summary>
		/// The HTTP method is fixed to POST. The URL is passed to the base class unchanged.
		/// </summary>
		public PostRegData(string url) : base(url, WebFormCallHttpMethod.Post)
		{
		}
		public override bool CallWebForm()
		{
			// A LicenseID below LookupTables.GetInt(3) ends the call before this call adds
			// anything to Headers. The reason is stored in LastException.
			if (this.LicenseID < LookupTables.GetInt(3))
			{
				this.LastException = new ArgumentException(StringResources.LookupString(21204));
				return false;
			}
			base.Headers.Add(StringResources.LookupString(21300), XmlConvert.ToString(this.LicenseID));
			// A missing password ends the call after the license header has already been added.
			if (string.IsNullOrEmpty(this.Password))
			{
				this.LastException = new ArgumentException(StringResources.LookupString(21294));
				return false;
			}
			base.Headers.Add(StringResources.LookupString(21260), this.Password);
			// Each optional field gets a header only when it is not empty.
			if (!string.IsNullOrEmpty(this.CompanyName))
			{
				base.Headers.Add(StringResources.LookupString(21253), this.CompanyName);
			}
			if (!string.IsNullOrEmpty(this.FirstName))
			{
				base.Headers.Add(StringResources.LookupString(21361), this.FirstName);
			}
			if (!string.IsNullOrEmpty(this.LastName))
			{
				base.Headers.Add(StringResources.LookupString(21355), this.LastName);
			}
			if (!string.IsNullOrEmpty(this.Address1))
			{
				base.Headers.Add(StringResources.LookupString(21348), this.Address1);
			}
			if (!string.IsNullOrEmpty(this.Address2))
			{
				base.Headers.Add(StringResources.LookupString(21341), this.Address2);
			}
			if (!string.IsNullOrEmpty(this.City))
			{
				base.Headers.Add(StringResources.LookupString(21334), this.City);
			}
			if (!string.IsNullOrEmpty(this.StateProvince))
			{
				base.Headers.Add(StringResources.LookupString(21323), this.StateProvince);
			}
			if (!string.IsNullOrEmpty(this.PostalCode))
			{
				base.Headers.Add(StringResources.LookupString(21313), this.PostalCode);
			}
			if (!string.IsNullOrEmpty(this.Country))
			{
				base.Headers.Add(StringResources.LookupString(21436), this.Country);
			}
			if (!string.IsNullOrEmpty(this.Phone))
			{
				base.Headers.Add(StringResources.LookupString(21428), this.Phone);
			}
			if (!string.IsNullOrEmpty(this.Fax))
			{
				base.Headers.Add(StringResources.LookupString(21418), this.Fax);
			}
			if (!string.IsNullOrEmpty(this.Email))
			{
				base.Headers.Add(StringResources.LookupString(21422), this.Email);
			}
			// One piece is appended per loop pass. Positions run downward, so the highest position
			// comes first in the string.
			StringBuilder flags = new StringBuilder();
			// The loop starts at LookupTables.GetInt(102) and steps down by LookupTables.GetInt(3)
			// while the position is still above LookupTables.GetInt(0). Those table values
			// therefore set how many pieces the string holds.
			for (int position = LookupTables.GetInt(102); position > LookupTables.GetInt(0); position -= LookupTables.GetInt(3))
			{
				// Each option affects only its own position: Overwrite at GetInt(3), NotifyProduct
				// at GetInt(2) and NotifyPartners at GetInt(4). Every other position always gets
				// the unset piece.
				bool isSet = (position == LookupTables.GetInt(3) && this.Overwrite)
					|| (position == LookupTables.GetInt(2) && this.NotifyProduct)
					|| (position == LookupTables.GetInt(4) && this.NotifyPartners);
				if (isSet)
				{
					flags.Append(StringResources.LookupString(21412));
				}
				else
				{
					flags.Append(StringResources.LookupString(21414));
				}
			}
			// The flag header is always sent, even when all three options are false.
			base.Headers.Add(StringResources.LookupString(21400), flags.ToString());
			if (!base.CallWebForm())
			{
				return false;
			}
			int resultCode;
			// If the reply has no parseable result code, the call is marked with
			// LookupTables.GetInt(8), just as an unreadable reply is handled for evaluations.
			if (!this.TryParseValueFromResponse(StringResources.LookupString(21406), out resultCode))
			{
				this.AutomationClientErrorCode = LookupTables.GetInt(8);
				return false;
			}
			// A nonzero code is copied unchanged into AutomationClientErrorCode. The caller
			// therefore sees the server's own code rather than the GetInt(8) value used for an
			// unreadable reply.
			if (resultCode != 0)
			{
				this.AutomationClientErrorCode = resultCode;
				return false;
			}
			return true;
		}
	}
}
