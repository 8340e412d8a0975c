/*
 * Contract for the duplication dialog's view model: it combines save, cancel and info bar support
 * with loading from a template component id.
 */
namespace ObroRio.EasyAccess.Presentation.Components.MassEdit.ViewModels.Common
{
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    public interface IDuplicateElectronicComponentViewModel
        : ISaveCommandViewModel, ICancelCommandViewModel, IInfoBarProvider
    {
        void LoadData(int templateComponentId);
    }
}
