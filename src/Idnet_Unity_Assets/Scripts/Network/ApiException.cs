using System;

/// <summary>
/// An error answered by the id.net API, or a wrong use of it.
/// </summary>
public class ApiException : Exception
{
    /// <summary>
    /// Raised for error fields in API replies, status failures and setup problems.
    /// </summary>
    public ApiException(string message) : base(message)
    {
    }
}
