using ObroRio.EasyAccess.Data.ReadStore.Components.Models.MassEdit.Standard;
using ObroRio.EasyAccess.Presentation.Media.LostMediumWizard.ViewModels.Common;

namespace ObroRio.EasyAccess.Presentation.Media.LostMediumWizard.ViewModels.Standard
{
    /// <summary>
    /// ViewModel for Standard Component template row
    /// </summary>
    public class StandardComponentItemViewModel : StandardAndFocusElectronicComponentItemViewModel<StandardMechatronicComponent>, IStandardComponentItemViewModel
    {
    }
}
