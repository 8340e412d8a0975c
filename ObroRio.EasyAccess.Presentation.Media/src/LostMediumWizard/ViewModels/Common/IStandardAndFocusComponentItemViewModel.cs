/*
 * Contract for a lost-medium wizard component item. It validates, reports errors, reverts edits
 * and exposes the ids of the media it allows.
 */
namespace ObroRio.EasyAccess.Presentation.Media.LostMediumWizard.ViewModels.Common
{
    using System.ComponentModel;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    public interface IStandardAndFocusComponentItemViewModel :
        IElectronicComponentItemViewModel,
        IValidatingViewModel,
        IDataErrorInfo,
        IEntityViewModel,
        IViewModelBase,
        IRevertable
    {
        #region Properties

        int[] AllowedMedia { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Receives the ids of media to disallow. Whether null or duplicate ids are accepted is
        /// left to implementers.
        /// </summary>
        void SetMediaToDisallow(int[] mediaIds);

        #endregion Methods
    }
}
