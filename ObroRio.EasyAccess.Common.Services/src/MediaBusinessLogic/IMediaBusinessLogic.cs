namespace ObroRio.EasyAccess.Common.Services.MediaBusinessLogic
{
    using System;

    using ObroRio.EasyAccess.Common.Services.MediaBusinessLogic.BackwardCompatibility;
    using ObroRio.EasyAccess.Data.Model.Media;

    /// <summary>
    /// Provides abilities to determine functional capabilities for electronic medium.
    /// </summary>
    /// <remarks>
    /// Business logic is responsible to determine concrete business rules for particular medium instance, these rules
    /// vary in different locking plan philosophies.
    /// </remarks>
    public interface IMediaBusinessLogic
    {
        /// <summary>
        /// Returns rules for Focus Pro mediums.
        /// </summary>
        /// <param name="medium">Electronic medium instance for which to get the rules. Not required for FocusPro medium rules.</param>
        /// <returns>Instance of <see cref="IFocusProMediumBusinessRules" /> with rules determining capabilities per electronic medium instance.</returns>
        IFocusProMediumBusinessRules Rules(ElectronicMediumBase medium);

        /// <summary>
        /// Returns rules for Focus Pro mediums.
        /// </summary>
        /// <remarks>
        /// Use this overload for additional functionality such as Media Wizard.
        /// </remarks>
        /// <returns>Instance of <see cref="IFocusProMediumBusinessRules" /> with rules determining capabilities per electronic medium instance.</returns>
        IFocusProMediumBusinessRules FocusProRules();

        /// <summary>
        /// Returns business rules instance for StandardUse and FocusUse electronic mediums.
        /// </summary>
        /// <param name="medium">Electronic medium from which the key type is determined in order to provide business rules.</param>
        /// <returns>Instance of <see cref="IStandardFocusMediumBusinessRules" /> with rules determining capabilities per such electronic medium.</returns>
        /// <exception cref="ArgumentNullException">
        /// If argument <paramref name="medium" /> is null.
        /// </exception>
        IStandardFocusMediumBusinessRules StandardAndFocusRules(ElectronicMediumBase medium);

        /// <summary>
        /// Returns business rules instance for StandardUse and FocusUse electronic mediums.
        /// </summary>
        /// <param name="keyTypeId">The key type identifier from which the key type is determined in order to provide business rules.</param>
        /// <returns>Instance of <see cref="IStandardFocusMediumBusinessRules" /> with rules determining capabilities per such electronic medium.</returns>
        /// <exception cref="ArgumentNullException">
        /// If argument <paramref name="keyTypeId" /> is null.
        /// </exception>
        IStandardFocusMediumBusinessRules StandardAndFocusRules(int? keyTypeId);
    }
}
