namespace ObroRio.EasyAccess.Common.Services.MediaBusinessLogic
{
    /// <summary>
    /// Represents base business rules all other medium business rules derive from.
    /// </summary>
    public interface IMediumBusinessRules
    {
        /// <summary>
        /// If true, the medium can communicate with components.
        /// </summary>
        bool IsCommunicationSupported { get; }

        /// <summary>
        /// Bit flags: BatteryWarning | Transaction gives 3, and NotSupported (0) means none.
        /// </summary>
        EventsSupport EventsSupport { get; }
    }
}
