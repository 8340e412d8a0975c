namespace ObroRio.EasyAccess.Common.Services.Changes
{
    /// <summary>
    /// Some extended info for an entity change.
    /// </summary>
    public interface IEntityChangeInfo
    {
        /// <summary>
        /// Gets original value of the change as string.
        /// </summary>
        string OriginalValue { get; }

        /// <summary>
        /// Gets new value of the change as string.
        /// </summary>
        string NewValue { get; }
    }
}
