/// <summary>
/// An unsuccessful answer of the Playtomic server (leaderboards, achievements, user levels).
/// </summary>
public class PlaytomicException : ServerException
{
    /// <summary>
    /// Derives from ServerException, so handlers for that type also catch this.
    /// </summary>
    public PlaytomicException(string message) : base(message)
    {
    }
}
