namespace com.garravan.Client.WebService.XmlLicenseService
{
    using System;
    using System.Xml;

    /// <summary>
    /// This class determines certain information about the specified license.
    /// </summary>
    public class InfoCheck : WebServiceCall
    {
        private int licenseId;
        private string password;
        private int productId;
        private string productName;
        private string latestVersion;
        private int prodOptionId;
        private string optionName;
        private int tcFixedValue;
        private DateTime enteredDate;
        private WebServiceCall.SOLOServerLicenseStatus licenseStatus;
        private int quantity;
        private int replacedBy;
        private int remainingActivations;
        private int remainingDeactivations;
        private DateTime downloadExpiration;
        private string licenseeEmail;
        private string licenseeName;
        private string licenseUpdate;
        private string currentVersion;
        private bool isTestLicense;
        private int licenseCounter;
        private int invoiceNo;
        private int customerId;
        private string company;
        private string firstName;
        private string lastName;
        private string address1;
        private string address2;
        private string city;
        private string stateProvince;
        private string postalCode;
        private string country;
        private string email;
        private string phone;
        private string fax;
        private string uDefChar1;
        private string uDefChar2;
        private string uDefChar3;
        private string uDefChar4;
        private string uDefChar5;
        private string uDefChar6;
        private string uDefChar7;
        private string uDefChar8;
        private string uDefChar9;
        private string uDefChar10;
        private int uDefNum1;
        private int uDefNum2;
        private int uDefNum3;
        private int uDefNum4;
        private int uDefNum5;
        private decimal uDefFloat1;
        private decimal uDefFloat2;
        private decimal uDefFloat3;
        private decimal uDefFloat4;
        private decimal uDefFloat5;
        private DateTime uDefDate1;
        private DateTime uDefDate2;
        private DateTime uDefDate3;
        private DateTime uDefDate4;
        private DateTime uDefDate5;

        /// <summary>
        /// Initializes a new instance of the <see cref="InfoCheck"/> class.
        /// </summary>
        public InfoCheck()
            : base("InfoCheck", "InfoCheck", new XmlLicenseService(), null)
        {
            this.UseEncryption = false;
            this.UseDigitalSignature = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InfoCheck"/> class that uses the specified <see cref="XmlLicenseService"/> web service client instance.
        /// </summary>
        /// <param name="client">The instance to use when calling the web service method.</param>
        public InfoCheck(XmlLicenseService client)
            : base("InfoCheckResult", "InfoCheck", client, null)
        {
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
            if (this.LicenseID < 1)
            {
                base.LastError = new com.garravan.Client.Licensing.LicenseError(com.garravan.Client.Licensing.LicenseErrors.MissingRequiredArgument);
                return string.Empty;
            }

            XmlDocument doc = XmlUtil.CreateDocument("info_check");
            XmlUtil.AppendToRoot(ref doc, "license_id", this.LicenseID);

            if (!string.IsNullOrEmpty(this.Password))
                XmlUtil.AppendToRoot(ref doc, "password", this.Password);

            if (this.ProductID > 0)
                XmlUtil.AppendToRoot(ref doc, "product_id", this.ProductID);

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

            string status = string.Empty;

            TokenHelper.GetStringNode(WebServiceResponse, "product_name", ref this.productName);
            TokenHelper.GetStringNode(WebServiceResponse, "latest_version", ref this.latestVersion);
            TokenHelper.GetInt32Node(WebServiceResponse, "prod_option_id", ref this.prodOptionId);
            TokenHelper.GetStringNode(WebServiceResponse, "option_name", ref this.optionName);
            TokenHelper.GetInt32Node(WebServiceResponse, "tc_fixed_value", ref this.tcFixedValue);
            TokenHelper.GetDateTimeNode(WebServiceResponse, "entered_date", ref this.enteredDate);
            TokenHelper.GetStringNode(WebServiceResponse, "status", ref status);
            this.licenseStatus = WebServiceCall.ParseSOLOServerStatus(status);
            TokenHelper.GetInt32Node(WebServiceResponse, "product_id", ref this.productId);
            TokenHelper.GetInt32Node(WebServiceResponse, "quantity", ref this.quantity);
            TokenHelper.GetInt32Node(WebServiceResponse, "replaced_by", ref this.replacedBy);
            TokenHelper.GetInt32Node(WebServiceResponse, "rem_activations", ref this.remainingActivations);
            TokenHelper.GetInt32Node(WebServiceResponse, "rem_deactivations", ref this.remainingDeactivations);
            TokenHelper.GetDateTimeNode(WebServiceResponse, "download_expiration", ref this.downloadExpiration);
            TokenHelper.GetStringNode(WebServiceResponse, "licensee_email", ref this.licenseeEmail);
            TokenHelper.GetStringNode(WebServiceResponse, "licensee_name", ref this.licenseeName);
            TokenHelper.GetStringNode(WebServiceResponse, "seats", ref this.licenseUpdate);
            TokenHelper.GetStringNode(WebServiceResponse, "cur_ver", ref this.currentVersion);
            TokenHelper.GetBooleanNode(WebServiceResponse, "test_license", ref this.isTestLicense);
            TokenHelper.GetInt32Node(WebServiceResponse, "license_cntr", ref this.licenseCounter);
            TokenHelper.GetInt32Node(WebServiceResponse, "invoice_no", ref this.invoiceNo);
            TokenHelper.GetInt32Node(WebServiceResponse, "customer_id", ref this.customerId);
            TokenHelper.GetStringNode(WebServiceResponse, "company", ref this.company);
            TokenHelper.GetStringNode(WebServiceResponse, "first_name", ref this.firstName);
            TokenHelper.GetStringNode(WebServiceResponse, "last_name", ref this.lastName);
            TokenHelper.GetStringNode(WebServiceResponse, "address1", ref this.address1);
            TokenHelper.GetStringNode(WebServiceResponse, "address2", ref this.address2);
            TokenHelper.GetStringNode(WebServiceResponse, "city", ref this.city);
            TokenHelper.GetStringNode(WebServiceResponse, "state", ref this.stateProvince);
            TokenHelper.GetStringNode(WebServiceResponse, "postal_code", ref this.postalCode);
            TokenHelper.GetStringNode(WebServiceResponse, "country", ref this.country);
            TokenHelper.GetStringNode(WebServiceResponse, "email", ref this.email);
            TokenHelper.GetStringNode(WebServiceResponse, "phone", ref this.phone);
            TokenHelper.GetStringNode(WebServiceResponse, "fax", ref this.fax);
            TokenHelper.GetStringNode(WebServiceResponse, "udef_char1", ref this.uDefChar1);
            TokenHelper.GetStringNode(WebServiceResponse, "udef_char2", ref this.uDefChar2);
            TokenHelper.GetStringNode(WebServiceResponse, "udef_char3", ref this.uDefChar3);
            TokenHelper.GetStringNode(WebServiceResponse, "udef_char4", ref this.uDefChar4);
            TokenHelper.GetStringNode(WebServiceResponse, "udef_char5", ref this.uDefChar5);
            TokenHelper.GetStringNode(WebServiceResponse, "udef_char6", ref this.uDefChar6);
            TokenHelper.GetStringNode(WebServiceResponse, "udef_char7", ref this.uDefChar7);
            TokenHelper.GetStringNode(WebServiceResponse, "udef_char8", ref this.uDefChar8);
            TokenHelper.GetStringNode(WebServiceResponse, "udef_char9", ref this.uDefChar9);
            TokenHelper.GetStringNode(WebServiceResponse, "udef_char10", ref this.uDefChar10);
            TokenHelper.GetInt32Node(WebServiceResponse, "udef_num1", ref this.uDefNum1);
            TokenHelper.GetInt32Node(WebServiceResponse, "udef_num2", ref this.uDefNum2);
            TokenHelper.GetInt32Node(WebServiceResponse, "udef_num3", ref this.uDefNum3);
            TokenHelper.GetInt32Node(WebServiceResponse, "udef_num4", ref this.uDefNum4);
            TokenHelper.GetInt32Node(WebServiceResponse, "udef_num5", ref this.uDefNum5);
            TokenHelper.GetDecimalNode(WebServiceResponse, "udef_float1", ref this.uDefFloat1);
            TokenHelper.GetDecimalNode(WebServiceResponse, "udef_float2", ref this.uDefFloat2);
            TokenHelper.GetDecimalNode(WebServiceResponse, "udef_float3", ref this.uDefFloat3);
            TokenHelper.GetDecimalNode(WebServiceResponse, "udef_float4", ref this.uDefFloat4);
            TokenHelper.GetDecimalNode(WebServiceResponse, "udef_float5", ref this.uDefFloat5);
            TokenHelper.GetDateTimeNode(WebServiceResponse, "udef_date1", ref this.uDefDate1);
            TokenHelper.GetDateTimeNode(WebServiceResponse, "udef_date2", ref this.uDefDate2);
            TokenHelper.GetDateTimeNode(WebServiceResponse, "udef_date3", ref this.uDefDate3);
            TokenHelper.GetDateTimeNode(WebServiceResponse, "udef_date4", ref this.uDefDate4);
            TokenHelper.GetDateTimeNode(WebServiceResponse, "udef_date5", ref this.uDefDate5);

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
        /// Gets or sets the ID of the license.
        /// </summary>
        public int LicenseID 
        {
            get { return this.licenseId; }
            set { this.licenseId = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating the password to the license.
        /// </summary>
        public string Password 
        {
            get { return this.password; }
            set { this.password = value; }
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
        /// Gets the product name.
        /// </summary>
        public string ProductName 
        {
            get { return this.productName; }
        }

        /// <summary>
        /// Gets a value indicating the license status.
        /// </summary>
        public WebServiceCall.SOLOServerLicenseStatus LicenseStatus 
        {
            get { return this.licenseStatus; }
        }

        /// <summary>
        /// Gets the value of the license that replaced this one.
        /// </summary>
        public int ReplacedBy 
        {
            get { return this.replacedBy; }
        }

        /// <summary>
        /// Gets the latest product version available.
        /// </summary>
        public string LatestVersion 
        {
            get { return this.latestVersion; }
        }

        /// <summary>
        /// Gets the logical license invoice number.
        /// </summary>
        public int InvoiceNo 
        {
            get { return this.invoiceNo; }
        }

        /// <summary>
        /// Gets the license's current version.
        /// </summary>
        public string CurrentVersion 
        {
            get { return this.currentVersion; }
        }

        /// <summary>
        /// Gets the licensee's e-mail address.
        /// </summary>
        public string LicenseeEmail 
        {
            get { return this.licenseeEmail; }
        }

        /// <summary>
        /// Gets the licensee's name.
        /// </summary>
        public string LicenseeName 
        {
            get { return this.licenseeName; }
        }

        /// <summary>
        /// Gets the license's update status.
        /// </summary>
        public string LicenseUpdate 
        {
            get { return this.licenseUpdate; }
        }

        /// <summary>
        /// Gets the date that downloads will expire.
        /// </summary>
        public DateTime DownloadExpiration 
        {
            get { return this.downloadExpiration; }
        }

        /// <summary>
        /// Gets the remaining activations.
        /// </summary>
        public int RemainingActivations 
        {
            get { return this.remainingActivations; }
        }

        /// <summary>
        /// Gets the remaining deactivations.
        /// </summary>
        public int RemainingDeactivations 
        {
            get { return this.remainingDeactivations; }
        }

        /// <summary>
        /// Gets the quantity of license codes that were generated from the order.
        /// </summary>
        public int Quantity 
        {
            get { return this.quantity; }
        }

        /// <summary>
        /// Gets the entered date.
        /// </summary>
        public DateTime EnteredDate 
        {
            get { return this.enteredDate; }
        }

        /// <summary>
        /// Gets the fixed value by which to increase the trial counter.
        /// </summary>
        public int TCFixedValue 
        {
            get { return this.tcFixedValue; }
        }

        /// <summary>
        /// Gets the option name.
        /// </summary>
        public string OptionName 
        {
            get { return this.optionName; }
        }

        /// <summary>
        /// Gets the product option ID.
        /// </summary>
        public int ProdOptionID 
        {
            get { return this.prodOptionId; }
        }

        /// <summary>
        /// Gets the customer ID.
        /// </summary>
        public int CustomerID 
        {
            get { return this.customerId; }
        }

        /// <summary>
        /// Gets a value indicating whether this is a test license.
        /// </summary>
        public bool IsTestLicense 
        {
            get { return this.isTestLicense; }
        }

        /// <summary>
        /// Gets the number increments.
        /// </summary>
        public int LicenseCounter 
        {
            get { return this.licenseCounter; }
        }

        /// <summary>
        /// Gets the company name.
        /// </summary>
        public string Company 
        {
            get { return this.company; }
        }

        /// <summary>
        /// Gets the first name.
        /// </summary>
        public string FirstName 
        {
            get { return this.firstName; }
        }

        /// <summary>
        /// Gets the last name.
        /// </summary>
        public string LastName 
        {
            get { return this.lastName; }
        }

        /// <summary>
        /// Gets the address line 1.
        /// </summary>
        public string Address1 
        {
            get { return this.address1; }
        }

        /// <summary>
        /// Gets the address line 2.
        /// </summary>
        public string Address2 
        {
            get { return this.address2; }
        }

        /// <summary>
        /// Gets the city.
        /// </summary>
        public string City 
        {
            get { return this.city; }
        }

        /// <summary>
        /// Gets the state/province.
        /// </summary>
        public string StateProvince 
        {
            get { return this.stateProvince; }
        }

        /// <summary>
        /// Gets the postal code.
        /// </summary>
        public string PostalCode 
        {
            get { return this.postalCode; }
        }

        /// <summary>
        /// Gets the country.
        /// </summary>
        public string Country 
        {
            get { return this.country; }
        }

        /// <summary>
        /// Gets the email.
        /// </summary>
        public string Email 
        {
            get { return this.email; }
        }

        /// <summary>
        /// Gets the phone.
        /// </summary>
        public string Phone 
        {
            get { return this.phone; }
        }

        /// <summary>
        /// Gets the fax.
        /// </summary>
        public string Fax 
        {
            get { return this.fax; }
        }

        /// <summary>
        /// Gets the udef. char. 1.
        /// </summary>
        public string UDefChar1
        {
            get { return this.uDefChar1; }
        }

        /// <summary>
        /// Gets the udef. char. 2.
        /// </summary>
        public string UDefChar2
        {
            get { return this.uDefChar2; }
        }

        /// <summary>
        /// Gets the udef. char. 3.
        /// </summary>
        public string UDefChar3
        {
            get { return this.uDefChar3; }
        }

        /// <summary>
        /// Gets the udef. char. 4.
        /// </summary>
        public string UDefChar4
        {
            get { return this.uDefChar4; }
        }

        /// <summary>
        /// Gets the udef. char. 5.
        /// </summary>
        public string UDefChar5
        {
            get { return this.uDefChar5; }
        }

        /// <summary>
        /// Gets the udef. char. 6.
        /// </summary>
        public string UDefChar6
        {
            get { return this.uDefChar6; }
        }

        /// <summary>
        /// Gets the udef. char. 7.
        /// </summary>
        public string UDefChar7
        {
            get { return this.uDefChar7; }
        }

        /// <summary>
        /// Gets the udef. char. 8.
        /// </summary>
        public string UDefChar8
        {
            get { return this.uDefChar8; }
        }

        /// <summary>
        /// Gets the udef. char. 9.
        /// </summary>
        public string UDefChar9
        {
            get { return this.uDefChar9; }
        }

        /// <summary>
        /// Gets the udef. char. 10.
        /// </summary>
        public string UDefChar10
        {
            get { return this.uDefChar10; }
        }

        /// <summary>
        /// Gets the udef. num. 1.
        /// </summary>
        public int UDefNum1
        {
            get { return this.uDefNum1; }
        }

        /// <summary>
        /// Gets the udef. num. 2.
        /// </summary>
        public int UDefNum2
        {
            get { return this.uDefNum2; }
        }

        /// <summary>
        /// Gets the udef. num. 3.
        /// </summary>
        public int UDefNum3
        {
            get { return this.uDefNum3; }
        }

        /// <summary>
        /// Gets the udef. num. 4.
        /// </summary>
        public int UDefNum4
        {
            get { return this.uDefNum4; }
        }

        /// <summary>
        /// Gets the udef. num. 5.
        /// </summary>
        public int UDefNum5
        {
            get { return this.uDefNum5; }
        }

        /// <summary>
        /// Gets the udef. float 1.
        /// </summary>
        public decimal UDefFloat1
        {
            get { return this.uDefFloat1; }
        }

        /// <summary>
        /// Gets the udef. float 2.
        /// </summary>
        public decimal UDefFloat2
        {
            get { return this.uDefFloat2; }
        }

        /// <summary>
        /// Gets the udef. float 3.
        /// </summary>
        public decimal UDefFloat3
        {
            get { return this.uDefFloat3; }
        }

        /// <summary>
        /// Gets the udef. float 4.
        /// </summary>
        public decimal UDefFloat4
        {
            get { return this.uDefFloat4; }
        }

        /// <summary>
        /// Gets the udef. float 5.
        /// </summary>
        public decimal UDefFloat5
        {
            get { return this.uDefFloat5; }
        }

        /// <summary>
        /// Gets the udef. date 1.
        /// </summary>
        public DateTime UDefDate1
        {
            get { return this.uDefDate1; }
        }

        /// <summary>
        /// Gets the udef. date 2.
        /// </summary>
        public DateTime UDefDate2
        {
            get { return this.uDefDate2; }
        }

        /// <summary>
        /// Gets the udef. date 3.
        /// </summary>
        public DateTime UDefDate3
        {
            get { return this.uDefDate3; }
        }

        /// <summary>
        /// Gets the udef. date 4.
        /// </summary>
        public DateTime UDefDate4
        {
            get { return this.uDefDate4; }
        }

        /// <summary>
        /// Gets the udef. date 5.
        /// </summary>
        public DateTime UDefDate5
        {
            get { return this.uDefDate5; }
        }
    }
}
