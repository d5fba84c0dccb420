using System;

internal class ErrorInfo : com.garravan.Client.WebService.CallWebServiceResult
{
    internal ErrorInfo(bool isError, Exception error, string message) : base(isError, error, message)
    {
        this.IsError = isError;
        this.Error = error;
        this.Message = message;
    }

    bool _isError;
    Exception _error = null;
    string _message;

    public bool IsError { get => _isError; set => _isError = value; }
    public Exception Error { get => _error; set => _error = value; }
    public string Message { get => _message; set => _message = value; }
}
