namespace ObroRio.EasyAccess.Common.Services.MediaBusinessLogic.BackwardCompatibility
{
    /// <summary>
    /// Represents business rules applied for StandardUse and FocusUse electronic mediums.
    /// </summary>
    public interface IStandardFocusMediumBusinessRules : IMediumBusinessRules
    {
        /// <summary>
        /// If true, door groups can be assigned.
        /// </summary>
        bool IsScListeSupported { get; }

        /// <summary>
        /// If true, a time profile can be assigned.
        /// </summary>
        bool IsTimeProfileSupported { get; }

        /// <summary>
        /// If true, a start and end date can be assigned to the medium individually.
        /// </summary>
        bool IsStartEndDateSupported { get; }

        /// <summary>
        /// If true, activation period can be configured.
        /// </summary>
        bool IsNetFunctionSupported { get; }

        /// <summary>
        /// If true, the medium uses transactions.
        /// </summary>
        bool IsTransactionFunctionSupported { get; }
    }
}
