/*
 * Declares an empty view model with no members beyond its base.
 */
using ObroRio.EasyAccess.Presentation.Common.ViewModels;

namespace ObroRio.EasyAccess.Presentation.Visualization.ViewModels
{
    public class MessageBoardViewModel : ViewModelBase
    {
    }
}
