/*
 * Wraps a web service call result, handing the success flag, exception and XML response text to
 * the base class and also keeping them in its own settable IsError, Error and Message properties.
 */
using System;

internal class ErrorInfo : com.garravan.Client.WebService.CallWebServiceResult
{
    internal ErrorInfo(bool isSuccess, Exception error, string xmlResponse) : base(isSuccess, error, xmlResponse)
    {
        this.IsError = isSuccess;
        this.Error = error;
        this.Message = xmlResponse;
    }

    bool _isError;
    Exception _error = null;
    string _message;

    public bool IsError { get => _isError; set => _isError = value; }
    public Exception Error { get => _error; set => _error = value; }
    public string Message { get => _message; set => _message = value; }
}
