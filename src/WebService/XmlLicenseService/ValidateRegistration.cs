/*
 * Asks the license web service to validate an existing registration and returns the customer and
 * licensee details it holds. The caller identifies the registration either by license ID and
 * password or by serial number and product ID. GeneratePlainTextRequest checks that one of these
 * pairs is present and builds the XML request. After a zero result code, ProcessResponse copies
 * the reply into the read-only detail properties. Encryption and digital signing are forced off by
 * both constructors and by the overridden properties.
 */
namespace com.garravan.Client.WebService.XmlLicenseService
{
    using com.garravan.Client.Licensing;
    using com.garravan.Client.Utils;
    using System;
    using System.Xml;

    public class ValidateRegistration : WebServiceCall
    {
        /// <summary>
        /// Request inputs: a license ID and password pair, or a serial number with a product ID.
        /// m_ProductID is also written from the reply.
        /// </summary>
        private int m_LicenseID;
        private string m_Password;
        private string m_SerialNumber;
        private int m_ProductID;
        /// <summary>
        /// Reply outputs, written only by a successful ProcessResponse and left at null or 0 before
        /// that.
        /// </summary>
        private int m_CustomerID;
        private string m_Company;
        private string m_FirstName;
        private string m_LastName;
        private string m_Address1;
        private string m_Address2;
        private string m_City;
        private string m_StateProvince;
        private string m_PostalCode;
        private string m_Country;
        private string m_Phone;
        private string m_Fax;
        private string m_Email;
        private string m_Notes;
        private string m_EuropeanUnionVATNumber;
        private string m_LicenseeEmail;
        private string m_LicenseeName;
        private int m_ProdOptionID;

        /// <summary>
        /// Uses a new XmlLicenseService as the client, while the second constructor lets a caller
        /// share an existing one. Both constructors clear the base security flags.
        /// </summary>
        public ValidateRegistration() : base("http://ws.licensing.example/LicenseGenerator/LicGen.asp", "ValidateRegistration", new XmlLicenseService(), null)
        {
            base.UseEncryption = false;
            base.UseDigitalSignature = false;
        }

        public ValidateRegistration(XmlLicenseService client) : base("http://ws.licensing.example/LicenseGenerator/LicGen.asp", "ValidateRegistration", client, null)
        {
            base.UseEncryption = false;
            base.UseDigitalSignature = false;
        }

        public override string GeneratePlainTextRequest()
        {
            // With no serial number, the license ID and password are both required. With a serial
            // number, only a positive product ID is required. For example, a serial number with
            // ProductID 0 fails, while a serial number with ProductID 3 and no license ID passes.
            if (string.IsNullOrEmpty(this.SerialNumber))
            {
                if (this.LicenseID < 1 || string.IsNullOrEmpty(this.Password))
                {
                    // Bad input is reported through LastError and an empty string, not an
                    // exception, so callers must test the returned text.
                    base.LastError = new LicenseError(LookupTables.GetInt(10));
                    return string.Empty;
                }
            }
            else if (this.ProductID < 1)
            {
                base.LastError = new LicenseError(LookupTables.GetInt(10));
                return string.Empty;
            }
            XmlDocument document = XmlUtil.CreateDocument(StringResources.LookupString(46141));
            // Every identifier that has a value is sent, not just the pair that passed the check.
            // A caller that set both a license ID and a serial number therefore sends both, while
            // zero IDs and empty strings are left out.
            if (this.LicenseID > 0)
            {
                XmlUtil.AppendToRoot(ref document, StringResources.LookupString(46114), this.LicenseID);
            }
            if (!string.IsNullOrEmpty(this.Password))
            {
                XmlUtil.AppendToRoot(ref document, StringResources.LookupString(46108), this.Password);
            }
            if (!string.IsNullOrEmpty(this.SerialNumber))
            {
                XmlUtil.AppendToRoot(ref document, StringResources.LookupString(46101), this.SerialNumber);
            }
            if (this.ProductID > 0)
            {
                XmlUtil.AppendToRoot(ref document, StringResources.LookupString(46082), this.ProductID);
            }
            return document.OuterXml;
        }

        public override bool ProcessResponse(ref XmlNode response)
        {
            // A reply that fails the base format check returns false with no output field changed.
            if (!base.ValidateWebServiceResponseFormat(response))
            {
                return false;
            }
            // Loads a copy with XmlResolver null so external resources are not fetched, and uses
            // its root element for all later lookups.
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.LoadXml(response.OuterXml);
            base.WebServiceResponse = document.DocumentElement;
            int resultCode = 0;
            TokenHelper.GetInt32Node(base.WebServiceResponse, StringResources.LookupString(46204), ref resultCode);
            base.ResultCode = resultCode;
            // A non-zero code is stored in ResultCode and LastError. The method stops before
            // reading any detail, so the outputs keep their earlier values.
            if (resultCode != 0)
            {
                base.LastError = new LicenseError(LookupTables.GetInt(11), resultCode, new Exception(StringResources.LookupString(46199) + resultCode.ToString()));
                return false;
            }
            TokenHelper.GetInt32Node(base.WebServiceResponse, StringResources.LookupString(46163), ref this.m_CustomerID);
            TokenHelper.GetStringNode(base.WebServiceResponse, StringResources.LookupString(46288), ref this.m_Company);
            TokenHelper.GetStringNode(base.WebServiceResponse, StringResources.LookupString(46482), ref this.m_FirstName);
            TokenHelper.GetStringNode(base.WebServiceResponse, StringResources.LookupString(46158), ref this.m_LastName);
            TokenHelper.GetStringNode(base.WebServiceResponse, StringResources.LookupString(46369), ref this.m_Address1);
            TokenHelper.GetStringNode(base.WebServiceResponse, StringResources.LookupString(46463), ref this.m_Address2);
            TokenHelper.GetStringNode(base.WebServiceResponse, StringResources.LookupString(46252), ref this.m_City);
            TokenHelper.GetStringNode(base.WebServiceResponse, StringResources.LookupString(46284), ref this.m_StateProvince);
            TokenHelper.GetStringNode(base.WebServiceResponse, StringResources.LookupString(46267), ref this.m_PostalCode);
            TokenHelper.GetStringNode(base.WebServiceResponse, StringResources.LookupString(46437), ref this.m_Country);
            TokenHelper.GetStringNode(base.WebServiceResponse, StringResources.LookupString(46476), ref this.m_Email);
            TokenHelper.GetStringNode(base.WebServiceResponse, StringResources.LookupString(46305), ref this.m_Phone);
            TokenHelper.GetStringNode(base.WebServiceResponse, StringResources.LookupString(46151), ref this.m_Fax);
            TokenHelper.GetStringNode(base.WebServiceResponse, StringResources.LookupString(46262), ref this.m_Notes);
            TokenHelper.GetStringNode(base.WebServiceResponse, StringResources.LookupString(46344), ref this.m_EuropeanUnionVATNumber);
            TokenHelper.GetStringNode(base.WebServiceResponse, StringResources.LookupString(46362), ref this.m_LicenseeEmail);
            TokenHelper.GetStringNode(base.WebServiceResponse, StringResources.LookupString(46440), ref this.m_LicenseeName);
            // This read writes into the same field as the ProductID input. After a successful
            // reply, ProductID can therefore differ from what the caller set, and a reused
            // instance sends the new value.
            TokenHelper.GetInt32Node(base.WebServiceResponse, StringResources.LookupString(46391), ref this.m_ProductID);
            TokenHelper.GetInt32Node(base.WebServiceResponse, StringResources.LookupString(46394), ref this.m_ProdOptionID);
            return true;
        }

        /// <summary>
        /// Reports false and writes false to the base on any assignment, so encryption cannot be
        /// enabled for this call.
        /// </summary>
        public override bool UseEncryption
        {
            get
            {
                return false;
            }
            set
            {
                base.UseEncryption = false;
            }
        }

        /// <summary>
        /// Digital signing is kept off in the same way as encryption.
        /// </summary>
        public override bool UseDigitalSignature
        {
            get
            {
                return false;
            }
            set
            {
                base.UseDigitalSignature = false;
            }
        }

        /// <summary>
        /// LicenseID, Password, SerialNumber and ProductID are the settable inputs; every property
        /// from CustomerID on is a read-only output.
        /// </summary>
        public int LicenseID
        {
            get
            {
                return this.m_LicenseID;
            }
            set
            {
                this.m_LicenseID = value;
            }
        }

        public string Password
        {
            get
            {
                return this.m_Password;
            }
            set
            {
                this.m_Password = value;
            }
        }

        public string SerialNumber
        {
            get
            {
                return this.m_SerialNumber;
            }
            set
            {
                this.m_SerialNumber = value;
            }
        }

        public int ProductID
        {
            get
            {
                return this.m_ProductID;
            }
            set
            {
                this.m_ProductID = value;
            }
        }

        /// <summary>
        /// Holds 0 until a successful reply provides a value.
        /// </summary>
        public int CustomerID
        {
            get
            {
                return this.m_CustomerID;
            }
        }

        public string Company
        {
            get
            {
                return this.m_Company;
            }
        }

        public string FirstName
        {
            get
            {
                return this.m_FirstName;
            }
        }

        public string LastName
        {
            get
            {
                return this.m_LastName;
            }
        }

        public string Address1
        {
            get
            {
                return this.m_Address1;
            }
        }

        public string Address2
        {
            get
            {
                return this.m_Address2;
            }
        }

        public string City
        {
            get
            {
                return this.m_City;
            }
        }

        public string StateProvince
        {
            get
            {
                return this.m_StateProvince;
            }
        }

        public string PostalCode
        {
            get
            {
                return this.m_PostalCode;
            }
        }

        public string Country
        {
            get
            {
                return this.m_Country;
            }
        }

        public string Email
        {
            get
            {
                return this.m_Email;
            }
        }

        public string Phone
        {
            get
            {
                return this.m_Phone;
            }
        }

        public string Fax
        {
            get
            {
                return this.m_Fax;
            }
        }

        public string Notes
        {
            get
            {
                return this.m_Notes;
            }
        }

        public string LicenseeEmail
        {
            get
            {
                return this.m_LicenseeEmail;
            }
        }

        public string LicenseeName
        {
            get
            {
                return this.m_LicenseeName;
            }
        }

        public string EuropeanUnionVATNumber
        {
            get
            {
                return this.m_EuropeanUnionVATNumber;
            }
        }

        /// <summary>
        /// ProdOptionID comes only from the reply and is never sent in the request.
        /// </summary>
        public int ProdOptionID
        {
            get
            {
                return this.m_ProdOptionID;
            }
        }
    }
}
