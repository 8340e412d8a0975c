/*
 * Contract for the electronic medium mass-edit view model, which offers save and cancel commands.
 */
namespace ObroRio.EasyAccess.Presentation.Media.MassEdit
{
    using System.Collections.Generic;

    using ObroRio.EasyAccess.Data.Model.Media;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    public interface IElectronicMediumMassEditViewModel :
        ISaveCommandViewModel,
        ICancelCommandViewModel
    {
        #region Methods

        /// <summary>
        /// Receives the media chosen before the editor opens, as any enumerable of standard-use
        /// electronic media.
        /// </summary>
        void LoadData(IEnumerable<IStandardUseElectronicMedium> preselectedMedia);

        #endregion Methods
    }
}
