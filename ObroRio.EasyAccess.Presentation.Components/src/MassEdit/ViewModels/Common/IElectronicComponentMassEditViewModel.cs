/*
 * Contract for the mass edit dialog's view model: save and cancel commands, plus loading from the
 * preselected components that the controller passes in.
 */
namespace ObroRio.EasyAccess.Presentation.Components.MassEdit.ViewModels.Common
{
    using System.Collections.Generic;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    public interface IElectronicComponentMassEditViewModel : ISaveCommandViewModel, ICancelCommandViewModel
    {
        void LoadData(IEnumerable<ElectronicComponent> preselectedComponents);
    }
}
