namespace ObroRio.EasyAccess.Common.Services.MediaBusinessLogic
{
    /// <summary>
    /// Represents types of events.
    /// </summary>
    [System.Flags]
    public enum EventsSupport
    {
        /// <summary>
        /// Events are not supported.
        /// </summary>
        NotSupported = 0,

        /// <summary>
        /// Battery warning events are supported.
        /// </summary>
        BatteryWarning = 1,

        /// <summary>
        /// Transaction events are supported.
        /// </summary>
        Transaction = 2
    }
}
