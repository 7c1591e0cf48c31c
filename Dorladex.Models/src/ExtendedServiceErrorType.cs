namespace Dorladex.Models
{
    /// <summary>
    /// Specifies additional information for
    /// service errors.
    /// </summary>
    public enum ExtendedServiceErrorType
    {
        /// <summary>
        /// Values are set explicitly so existing numbers stay the same when members are added.
        /// </summary>
        None = 0,
        ProfileNeeded = 1,
        ServiceDuplicates = 2,
    }
}
