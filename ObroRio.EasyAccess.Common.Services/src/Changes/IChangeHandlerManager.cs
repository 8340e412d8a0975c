namespace ObroRio.EasyAccess.Common.Services.Changes
{
    using System;
    using System.Collections.Generic;
    using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;

    using ChangeType = ObroRio.EasyAccess.Data.Model.Jobs.Helpers.ChangeType;

    /// <summary>
    /// Provides change handlers and the lookup data needed to describe changes.
    /// </summary>
    public interface IChangeHandlerManager
    {
        /// <summary>
        /// Gets the change handler for the specified entity type and property path.
        /// </summary>
        /// <param name="modType">The modified entity type.</param>
        /// <param name="propertyPath">The path of the modified property.</param>
        /// <returns>The matching change handler.</returns>
        IChangeHandler GetChangeHandler(ModifiedEntityType modType, string propertyPath);

        /// <summary>
        /// Gets the change handler for the specified change type.
        /// </summary>
        /// <param name="changeType">The change type.</param>
        /// <returns>The matching change handler.</returns>
        IChangeHandler GetChangeHandler(ChangeType changeType);

        /// <summary>
        /// Converts a change type into the modified entity type and the property path.
        /// </summary>
        /// <param name="changeType">The change type.</param>
        /// <returns>The modified entity type and the property path.</returns>
        Tuple<ModifiedEntityType, string> ChangeTypeToModifiedEntityTypeAndPath(ChangeType changeType);

        /// <summary>
        /// Returns the holiday type ids and their names.
        /// </summary>
        IDictionary<int, string> GetHolidayTypeIdsAndNames();

        /// <summary>
        /// Returns the calendar ids and their names.
        /// </summary>
        IDictionary<int, string> GetCalendarIdsAndNames();

        /// <summary>
        /// Returns the medium time profile ids and their names.
        /// </summary>
        IDictionary<int, string> GetMediumTimeProfileIdsAndNames();

        /// <summary>
        /// Returns the component time profile ids and their names.
        /// </summary>
        IDictionary<int, string> GetComponentTimeProfileIdsAndNames();

        /// <summary>
        /// Returns the door group ids and their names.
        /// </summary>
        IDictionary<int, string> GetDoorGroupIdsAndNames();

        /// <summary>
        /// Returns the access profile ids and their names.
        /// </summary>
        IDictionary<int, string> GetAccessProfileIdsAndNames();

        /// <summary>
        /// Returns the UIU device ids and their numbers.
        /// </summary>
        IReadOnlyDictionary<int, int> GetUiuDeviceIdsAndNumbers();

        /// <summary>
        /// Returns the VNT device ids and their numbers.
        /// </summary>
        IReadOnlyDictionary<int, int> GetVntDeviceIdsAndNumbers();

        /// <summary>
        /// Returns the medium ids and their codes.
        /// </summary>
        IReadOnlyDictionary<int, int> GetMediumIdsAndCodes();

        /// <summary>
        /// Returns the component ids and their codes.
        /// </summary>
        IReadOnlyDictionary<int, int> GetComponentIdsAndCodes();

        /// <summary>
        /// Returns the battery off status ids and their names.
        /// </summary>
        IReadOnlyDictionary<int, string> GetBatteryOffStatusIdsAndNames();

        /// <summary>
        /// Returns the validation mode ids and their names.
        /// </summary>
        IDictionary<int, string> GetValidationModeIdsAndNames();

        /// <summary>
        /// Returns the freepass mode ids and their names.
        /// </summary>
        IReadOnlyDictionary<int, string> GetFreepassModeIdsAndNames();
    }
}
