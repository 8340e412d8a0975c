using System.Windows.Input;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    /// <summary>It extends ViewModels with Id property with ability to use clickable identifiers.</summary>
    /// <remarks>This interface is used for universal templates containing clickable ID.</remarks>
    public interface IClickableId
    {
        /// <summary>Command which is used for navigation of build-in link.</summary>
        ICommand IdLinkClicked { get; }

        /// <summary>Identifier which should become a link.</summary>
        int Id { get; }
    }
}
