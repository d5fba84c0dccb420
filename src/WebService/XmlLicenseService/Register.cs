namespace com.garravan.Client.WebService.XmlLicenseService
{
    using System;
    using System.Xml;
    using com.garravan.Client.Utils;

    /// <summary>
    /// This class is used to register information and, optionally, generate a new license.
    /// </summary>
    public class Register : WebServiceCall
    {
        private int licenseId;
        private string password;
        private string serialNumber;
        private int productId;
        private string company;
        private string firstName;
        private string lastName;
        private string address1;
        private string address2;
        private string city;
        private string stateProvince;
        private string postalCode;
        private string country;
        private string phone;
        private string fax;
        private string email;
        private string notes;
        private string licenseeEmail;
        private string licenseeName;
        private string europeanUnionVatNumber;
        private string newPassword;
        private int customerId;

        /// <summary>
        /// Initializes a new instance of the <see cref="Register"/> class.
        /// </summary>
        public Register()
            : base("RegisterResult", "Register", new XmlLicenseService(), null)
        {
            this.UseEncryption = false;
            this.UseDigitalSignature = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Register"/> class that uses the specified <see cref="XmlLicenseService"/> web service client instance.
        /// </summary>
        /// <param name="client">The instance to use when calling the web service method.</param>
        public Register(XmlLicenseService client)
            : base("RegisterResult", "Register", client, null)
        {
            this.UseEncryption = false;
            this.UseDigitalSignature = false;
        }

        internal Register(string className, string methodName, XmlLicenseService client, AuthorEncryptionKey key)
            : base(className, methodName, client, key)
        {
            this.password = string.Empty;
            this.serialNumber = string.Empty;
            this.company = string.Empty;
            this.firstName = string.Empty;
            this.lastName = string.Empty;
            this.address1 = string.Empty;
            this.address2 = string.Empty;
            this.city = string.Empty;
            this.stateProvince = string.Empty;
            this.postalCode = string.Empty;
            this.country = string.Empty;
            this.phone = string.Empty;
            this.fax = string.Empty;
            this.email = string.Empty;
            this.notes = string.Empty;
            this.licenseeEmail = string.Empty;
            this.licenseeName = string.Empty;
            this.europeanUnionVatNumber = string.Empty;
            this.newPassword = string.Empty;
            this.UseEncryption = false;
            this.UseDigitalSignature = false;
        }

        /// <summary>
        /// This method generates a plain-text xml request document to be sent to the server.
        /// </summary>
        /// <returns>Returns a plain-text xml request document to be sent to the server. If an error occurs causing the request
        /// to fail to be generated, an empty string is returned.</returns>
        public override string GeneratePlainTextRequest()
        {
            if (string.IsNullOrEmpty(this.SerialNumber))
            {
                if (this.LicenseID < 1 || string.IsNullOrEmpty(this.Password))
                {
                    base.LastError = new com.garravan.Client.Licensing.LicenseError(com.garravan.Client.Licensing.LicenseErrors.MissingRequiredArgument);
                    return string.Empty;
                }
            }
            else if (this.ProductID <= 0)
            {
                base.LastError = new com.garravan.Client.Licensing.LicenseError(com.garravan.Client.Licensing.LicenseErrors.MissingRequiredArgument);
                return string.Empty;
            }

            XmlDocument doc = XmlUtil.CreateDocument("register");

            if (this.LicenseID > 0)
                XmlUtil.AppendToRoot(ref doc, "license_id", this.LicenseID);

            if (!string.IsNullOrEmpty(this.Password))
                XmlUtil.AppendToRoot(ref doc, "password", this.Password);

            if (!string.IsNullOrEmpty(this.SerialNumber))
                XmlUtil.AppendToRoot(ref doc, "serial_num", this.SerialNumber);

            if (this.ProductID > 0)
                XmlUtil.AppendToRoot(ref doc, "product_id", this.ProductID);

            if (!string.IsNullOrEmpty(this.Company))
                XmlUtil.AppendToRoot(ref doc, "company", this.Company);

            if (!string.IsNullOrEmpty(this.FirstName))
                XmlUtil.AppendToRoot(ref doc, "first_name", this.FirstName);

            if (!string.IsNullOrEmpty(this.LastName))
                XmlUtil.AppendToRoot(ref doc, "last_name", this.LastName);

            if (!string.IsNullOrEmpty(this.Address1))
                XmlUtil.AppendToRoot(ref doc, "address1", this.Address1);

            if (!string.IsNullOrEmpty(this.Address2))
                XmlUtil.AppendToRoot(ref doc, "address2", this.Address2);

            if (!string.IsNullOrEmpty(this.City))
                XmlUtil.AppendToRoot(ref doc, "city", this.City);

            if (!string.IsNullOrEmpty(this.StateProvince))
                XmlUtil.AppendToRoot(ref doc, "state", this.StateProvince);

            if (!string.IsNullOrEmpty(this.PostalCode))
                XmlUtil.AppendToRoot(ref doc, "postal_code", this.PostalCode);

            if (!string.IsNullOrEmpty(this.Country))
                XmlUtil.AppendToRoot(ref doc, "country", this.Country);

            if (!string.IsNullOrEmpty(this.Phone))
                XmlUtil.AppendToRoot(ref doc, "phone", this.Phone);

            if (!string.IsNullOrEmpty(this.Fax))
                XmlUtil.AppendToRoot(ref doc, "fax", this.Fax);

            if (!string.IsNullOrEmpty(this.Email))
                XmlUtil.AppendToRoot(ref doc, "email", this.Email);

            if (!string.IsNullOrEmpty(this.Notes))
                XmlUtil.AppendToRoot(ref doc, "notes", this.Notes);

            if (!string.IsNullOrEmpty(this.LicenseeEmail))
                XmlUtil.AppendToRoot(ref doc, "licensee_email", this.LicenseeEmail);

            if (!string.IsNullOrEmpty(this.LicenseeName))
                XmlUtil.AppendToRoot(ref doc, "licensee_name", this.LicenseeName);

            if (!string.IsNullOrEmpty(this.EuropeanUnionVATNumber))
                XmlUtil.AppendToRoot(ref doc, "eu_vat", this.EuropeanUnionVATNumber);

            if (!string.IsNullOrEmpty(this.NewPassword))
                XmlUtil.AppendToRoot(ref doc, "new_password", this.NewPassword);

            return doc.OuterXml;
        }

        /// <summary>
        /// This method is a helper to process a web service response once it has been deserialized from xml.
        /// </summary>
        /// <param name="response">The value representing the <see cref="System.Xml.XmlElement"/> returned that represents the response from the web service.</param>
        /// <returns>Returns true if the response was processed successfully; otherwise, false.</returns>
        public override bool ProcessResponse(ref XmlNode response)
        {
            if (!ValidateWebServiceResponseFormat(response))
                return false;

            int resultCode = 0;
            XmlDocument xml = new XmlDocument();
            xml.XmlResolver = null;
            xml.LoadXml(response.OuterXml);
            WebServiceResponse = xml.DocumentElement;
            TokenHelper.GetInt32Node(WebServiceResponse, "result_code", ref resultCode);
            ResultCode = resultCode;
            if (resultCode != 0)
            {
                base.LastError = new com.garravan.Client.Licensing.LicenseError(com.garravan.Client.Licensing.LicenseErrors.ServerDataError, resultCode, new Exception("Server returned error code " + resultCode.ToString()));
                return false;
            }

            TokenHelper.GetInt32Node(WebServiceResponse, "customer_id", ref this.customerId);

            return true;
        }

        /// <summary>
        /// Gets or sets a value indicating whether encryption should be used when sending requests to the webserver.
        /// </summary>
        /// <value>True if encryption should be used when sending requests to the webserver; otherwise, false.</value>
        public override bool UseEncryption 
        {
            get { return base.UseEncryption; }
            set { base.UseEncryption = false; } 
        }

        /// <summary>
        /// Gets or sets a value indicating whether digital signatures should be used when sending requests to the webserver.
        /// </summary>
        /// <value>True if digital signatures should be used when sending requests to the webserver; otherwise, false.</value>
        public override bool UseDigitalSignature 
        {
            get { return base.UseDigitalSignature; }
            set { base.UseDigitalSignature = false; } 
        }

        /// <summary>
        /// Gets or sets the license ID.
        /// </summary>
        public int LicenseID 
        {
            get { return this.licenseId; }
            set { this.licenseId = value; }
        }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        public string Password 
        {
            get { return this.password; }
            set { this.password = value; }
        }

        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        public string SerialNumber 
        {
            get { return this.serialNumber; }
            set { this.serialNumber = value; }
        }

        /// <summary>
        /// Gets or sets the product ID.
        /// </summary>
        public int ProductID 
        {
            get { return this.productId; }
            set { this.productId = value; }
        }

        /// <summary>
        /// Gets or sets the licensee company name.
        /// </summary>
        public string Company 
        {
            get { return this.company; }
            set { this.company = value; }
        }

        /// <summary>
        /// Gets or sets the licensee first name.
        /// </summary>
        public string FirstName 
        {
            get { return this.firstName; }
            set { this.firstName = value; }
        }

        /// <summary>
        /// Gets or sets the licensee last name.
        /// </summary>
        public string LastName 
        {
            get { return this.lastName; }
            set { this.lastName = value; }
        }

        /// <summary>
        /// Gets or sets the licensee address line 1.
        /// </summary>
        public string Address1 
        {
            get { return this.address1; }
            set { this.address1 = value; }
        }

        /// <summary>
        /// Gets or sets the licensee address line 2.
        /// </summary>
        public string Address2 
        {
            get { return this.address2; }
            set { this.address2 = value; }
        }

        /// <summary>
        /// Gets or sets the licensee city.
        /// </summary>
        public string City 
        {
            get { return this.city; }
            set { this.city = value; }
        }

        /// <summary>
        /// Gets or sets the licensee state/province.
        /// </summary>
        public string StateProvince 
        {
            get { return this.stateProvince; }
            set { this.stateProvince = value; }
        }

        /// <summary>
        /// Gets or sets the licensee postal code.
        /// </summary>
        public string PostalCode 
        {
            get { return this.postalCode; }
            set { this.postalCode = value; }
        }

        /// <summary>
        /// Gets or sets the licensee country.
        /// </summary>
        public string Country 
        {
            get { return this.country; }
            set { this.country = value; }
        }

        /// <summary>
        /// Gets or sets the licensee email.
        /// </summary>
        public string Email 
        {
            get { return this.email; }
            set { this.email = value; }
        }

        /// <summary>
        /// Gets or sets the licensee phone.
        /// </summary>
        public string Phone 
        {
            get { return this.phone; }
            set { this.phone = value; }
        }

        /// <summary>
        /// Gets or sets the licensee fax.
        /// </summary>
        public string Fax 
        {
            get { return this.fax; }
            set { this.fax = value; }
        }

        /// <summary>
        /// Gets or sets any notes about the licensee.
        /// </summary>
        public string Notes 
        {
            get { return this.notes; }
            set { this.notes = value; }
        }

        /// <summary>
        /// Gets or sets the licensee email.
        /// </summary>
        public string LicenseeEmail 
        {
            get { return this.licenseeEmail; }
            set { this.licenseeEmail = value; }
        }

        /// <summary>
        /// Gets or sets the licensee name.
        /// </summary>
        public string LicenseeName 
        {
            get { return this.licenseeName; }
            set { this.licenseeName = value; }
        }

        /// <summary>
        /// Gets or sets the European Union VAT number.
        /// </summary>
        public string EuropeanUnionVATNumber 
        {
            get { return this.europeanUnionVatNumber; }
            set { this.europeanUnionVatNumber = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating a new password to set for this license.
        /// </summary>
        public string NewPassword 
        {
            get { return this.newPassword; }
            set { this.newPassword = value; }
        }

        /// <summary>
        /// Gets the ID of the newly created customer account.
        /// </summary>
        public int CustomerID 
        {
            get { return this.customerId; }
        }
    }
}
