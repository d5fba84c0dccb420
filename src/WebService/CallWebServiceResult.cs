namespace com.garravan.Client.WebService
{
    /// <summary>
    /// Structure to pass values returned from CallWebService.
    /// </summary>
    internal class CallWebServiceResult
    {
        /// <summary>
        /// Constructor for CallWebServiceResult.
        /// </summary>
        /// <param name="result">The result to set.</param>
        /// <param name="exception">The exception to set.</param>
        /// <param name="xmlResponse">The XML response to set.</param>
        internal CallWebServiceResult(bool result, System.Exception exception, string xmlResponse)
        {
            this.IsSuccess = result;
            this.ExceptionResult = exception;
            this.XmlResponse = xmlResponse;
        }

        /// <summary>
        /// Gets or sets a value whether the call succeeded.
        /// </summary>
        public bool IsSuccess{ get; set; }

        /// <summary>
        /// Gets or sets any exception.
        /// </summary>
        public System.Exception ExceptionResult
        {
            get; 
            set;
        }

        /// <summary>
        /// Gets or sets XML response.
        /// </summary>
        public string XmlResponse
        {
            get;
            set;
        }

        public bool ResultSuccess { get { return IsSuccess; } }

        public string Result { get { return XmlResponse; } }

        public System.Exception Exception { get { return ExceptionResult; } }
    }
}
