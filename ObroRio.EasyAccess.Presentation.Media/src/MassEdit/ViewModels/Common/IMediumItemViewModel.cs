/*
 * Contract for one medium item in mass edit. It exposes read-only identity and person details,
 * alongside editable dates, flags, depot, person and management status. Current and old depot and
 * person values are kept side by side. ReturnModificationsPackage hands the item's changes back as
 * an EntityModificationsPackage, and the base interfaces add validation, error info and revert.
 */
namespace ObroRio.EasyAccess.Presentation.Media.MassEdit.ViewModels.Common
{
    using System;
    using System.ComponentModel;
    using ObroRio.EasyAccess.Data.WriteStore.Modifications;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    public interface IMediumItemViewModel :
        IValidatingViewModel,
        IDataErrorInfo,
        IEntityViewModel,
        IViewModelBase,
        IRevertable
    {
        #region Properties

        bool IsModified { get; }

        int MediumCode { get; }

        string DesignationCode { get; }

        string DesignationName { get; }

        string PersonFirstName { get; }

        string PersonLastName { get; }

        string PersonGroup { get; }

        bool CommunicationFunctionEnabled { get; set; }

        DateTime? StartDate { get; set; }

        /// <summary>
        /// StartDateActive and EndDateActive are nullable bools, so a third, unset state exists
        /// besides true and false.
        /// </summary>
        bool? StartDateActive { get; set; }

        DateTime? EndDate { get; set; }

        bool? EndDateActive { get; set; }

        bool DoesCollectEvents { get; set; }

        int? DepotId { get; set; }

        int? OldDepotId { get; set; }

        string DepotPlace { get; set; }

        string OldDepotPlace { get; set; }

        int? PersonId { get; set; }

        int? OldPersonId { get; set; }

        int ManagementStatusId { get; set; }

        #endregion Properties

        #region Methods

        EntityModificationsPackage ReturnModificationsPackage();

        #endregion Methods
    }
}
