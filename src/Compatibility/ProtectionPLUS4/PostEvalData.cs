/*
 * Sends an evaluation sign-up as a POST web-form call, adding each value to the request as a
 * header. Callers set the properties and then call CallWebForm. That method checks the two
 * required values, ProductID and Email, and adds a header for each optional value that is not
 * empty. It then has the base class send the request and reads a registration number back from the
 * response. Failures return false: input problems are recorded in LastException, and an unreadable
 * reply sets AutomationClientErrorCode.
 */
using System;
using System.Xml;
using com.garravan.Client.WebService;
namespace com.garravan.Client.Compatibility.ProtectionPLUS4
{
	public class PostEvalData : AutomationClientWebFormCall
	{
		private int _productID;
		/// <summary>
		/// The optional text fields start as empty strings, so CallWebForm leaves them out unless a
		/// caller assigns text. Assigning null has the same effect as leaving the field empty.
		/// </summary>
		private string _companyName = "";
		private int _distributorID;
		private string _email = "";
		private string _firstName = "";
		private string _lastName = "";
		private string _address1 = "";
		private string _address2 = "";
		private string _city = "";
		private string _stateProvince = "";
		private string _postalCode = "";
		private string _country = "";
		private string _phone = "";
		private string _source = "";
		private string _userDefinedString1 = "";
		private string _userDefinedString2 = "";
		private string _userDefinedString3 = "";
		private string _userDefinedString4 = "";
		private string _userDefinedString5 = "";
		private string _userDefinedString6 = "";
		private string _userDefinedString7 = "";
		/// <summary>
		/// Only CallWebForm writes this field, through the out argument of
		/// TryParseValueFromResponse. There is no setter.
		/// </summary>
		private int _registrationID;
		public int ProductID
		{
			get
			{
				return this._productID;
			}
			set
			{
				this._productID = value;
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
		public int DistributorID
		{
			get
			{
				return this._distributorID;
			}
			set
			{
				this._distributorID = value;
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
		public string Source
		{
			get
			{
				return this._source;
			}
			set
			{
				this._source = value;
			}
		}
		public string UserDefinedString1
		{
			get
			{
				return this._userDefinedString1;
			}
			set
			{
				this._userDefinedString1 = value;
			}
		}
		public string UserDefinedString2
		{
			get
			{
				return this._userDefinedString2;
			}
			set
			{
				this._userDefinedString2 = value;
			}
		}
		public string UserDefinedString3
		{
			get
			{
				return this._userDefinedString3;
			}
			set
			{
				this._userDefinedString3 = value;
			}
		}
		public string UserDefinedString4
		{
			get
			{
				return this._userDefinedString4;
			}
			set
			{
				this._userDefinedString4 = value;
			}
		}
		public string UserDefinedString5
		{
			get
			{
				return this._userDefinedString5;
			}
			set
			{
				this._userDefinedString5 = value;
			}
		}
		public string UserDefinedString6
		{
			get
			{
				return this._userDefinedString6;
			}
			set
			{
				this._userDefinedString6 = value;
			}
		}
		public string UserDefinedString7
		{
			get
			{
				return this._userDefinedString7;
			}
			set
			{
				this._userDefinedString7 = value;
			}
		}
		/// <summary>
		/// Read this only after CallWebForm has returned true. A failed parse still assigns the out
		/// argument, so the field may hold a value even when the call failed.
		/// </summary>
		public int RegistrationID
		{
			get
			{
				return this._registrationID;
			}
		}
		/// <summary>
		/// The HTTP method is fixed to POST here. The URL is passed to the base class unchanged.
		/// </summary>
		public PostEvalData(string url) : base(url, WebFormCallHttpMethod.Post)
		{
		}
		public override bool CallWebForm()
		{
			// This header is added unconditionally and before any validation. It is therefore
			// already in Headers even when the ProductID check below rejects the call.
			base.Headers.Add(StringResources.LookupString(20959), StringResources.LookupString(20951));
			// A ProductID below LookupTables.GetInt(3) ends the call before any request is sent.
			// The reason goes into LastException; nothing is thrown from here.
			if (this.ProductID < LookupTables.GetInt(3))
			{
				this.LastException = new ArgumentException(StringResources.LookupString(20940));
				return false;
			}
			// XmlConvert.ToString formats the integer without regard to the current culture, so
			// the header text is the same on every machine.
			base.Headers.Add(StringResources.LookupString(21036), XmlConvert.ToString(this.ProductID));
			// Email is the second required value. Both null and empty are rejected.
			if (string.IsNullOrEmpty(this.Email))
			{
				this.LastException = new ArgumentException(StringResources.LookupString(21030));
				return false;
			}
			base.Headers.Add(StringResources.LookupString(21113), this.Email);
			// From here on every value is optional. A null or empty value is left out of the
			// request rather than sent as a blank header.
			if (!string.IsNullOrEmpty(this.CompanyName))
			{
				base.Headers.Add(StringResources.LookupString(21119), this.CompanyName);
			}
			// DistributorID is sent only when it is greater than LookupTables.GetInt(0). Otherwise
			// the header is omitted.
			if (this.DistributorID > LookupTables.GetInt(0))
			{
				base.Headers.Add(StringResources.LookupString(21099), XmlConvert.ToString(this.DistributorID));
			}
			if (!string.IsNullOrEmpty(this.FirstName))
			{
				base.Headers.Add(StringResources.LookupString(21081), this.FirstName);
			}
			if (!string.IsNullOrEmpty(this.LastName))
			{
				base.Headers.Add(StringResources.LookupString(21075), this.LastName);
			}
			if (!string.IsNullOrEmpty(this.Address1))
			{
				base.Headers.Add(StringResources.LookupString(21068), this.Address1);
			}
			if (!string.IsNullOrEmpty(this.Address2))
			{
				base.Headers.Add(StringResources.LookupString(21061), this.Address2);
			}
			if (!string.IsNullOrEmpty(this.City))
			{
				base.Headers.Add(StringResources.LookupString(21182), this.City);
			}
			if (!string.IsNullOrEmpty(this.StateProvince))
			{
				base.Headers.Add(StringResources.LookupString(21171), this.StateProvince);
			}
			if (!string.IsNullOrEmpty(this.PostalCode))
			{
				base.Headers.Add(StringResources.LookupString(21153), this.PostalCode);
			}
			if (!string.IsNullOrEmpty(this.Country))
			{
				base.Headers.Add(StringResources.LookupString(21148), this.Country);
			}
			if (!string.IsNullOrEmpty(this.Phone))
			{
				base.Headers.Add(StringResources.LookupString(21140), this.Phone);
			}
			if (!string.IsNullOrEmpty(this.Source))
			{
				base.Headers.Add(StringResources.LookupString(21130), this.Source);
			}
			if (!string.IsNullOrEmpty(this.UserDefinedString1))
			{
				base.Headers.Add(StringResources.LookupString(21121), this.UserDefinedString1);
			}
			if (!string.IsNullOrEmpty(this.UserDefinedString2))
			{
				base.Headers.Add(StringResources.LookupString(21125), this.UserDefinedString2);
			}
			if (!string.IsNullOrEmpty(this.UserDefinedString3))
			{
				base.Headers.Add(StringResources.LookupString(21241), this.UserDefinedString3);
			}
			if (!string.IsNullOrEmpty(this.UserDefinedString4))
			{
				base.Headers.Add(StringResources.LookupString(21245), this.UserDefinedString4);
			}
			if (!string.IsNullOrEmpty(this.UserDefinedString5))
			{
				base.Headers.Add(StringResources.LookupString(21233), this.UserDefinedString5);
			}
			if (!string.IsNullOrEmpty(this.UserDefinedString6))
			{
				base.Headers.Add(StringResources.LookupString(21237), this.UserDefinedString6);
			}
			if (!string.IsNullOrEmpty(this.UserDefinedString7))
			{
				base.Headers.Add(StringResources.LookupString(21227), this.UserDefinedString7);
			}
			// All headers must be in place before this line, because the base call sends the
			// request. When it returns false, this method adds no error state of its own.
			if (!base.CallWebForm())
			{
				return false;
			}
			// The reply must contain a value under the looked-up name that parses as an integer.
			// That value is written straight into _registrationID.
			if (!this.TryParseValueFromResponse(StringResources.LookupString(21217), out this._registrationID))
			{
				// If the base call returned true but the reply has no readable registration
				// number, the call still counts as a failure and is marked with the error code
				// LookupTables.GetInt(8).
				this.AutomationClientErrorCode = LookupTables.GetInt(8);
				return false;
			}
			return true;
		}
	}
}
