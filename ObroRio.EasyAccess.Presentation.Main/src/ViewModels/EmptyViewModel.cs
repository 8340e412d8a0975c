/*
 * A view model with no members beyond those it inherits from ViewModelBase.
 */
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Main.ViewModels
{
    public class EmptyViewModel : ViewModelBase
    {
    }
}
