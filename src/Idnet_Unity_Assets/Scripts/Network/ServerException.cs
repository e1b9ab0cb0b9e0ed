using System;

/// <summary>
/// The id.net server could not be reached or did not answer properly.
/// </summary>
public class ServerException : Exception
{
    /// <summary>
    /// Base of PlaytomicException; catching this type also catches Playtomic failures.
    /// </summary>
    public ServerException(string message) : base(message)
    {
    }
}
