using System.Collections.Generic;
using ObroRio.EasyAccess.Presentation.Common.Ribbon;

namespace ObroRio.EasyAccess.Presentation.Common.Navigation
{
    /// <summary>Interface for objects that create objects for columns and rows of the ribbon UI layout.</summary>
    public interface INavigationItemsFactory
    {
        /// <summary>Constructs the whole Navigation-Group (aka. Menu)</summary>
        /// <returns>Column of a Nav-UI-Layout.</returns>
        NavigationItemViewModel CreateNavigationGroup();

        /// <summary>Constructs all ribbon pages for the ribbon UI layout.</summary>
        /// <returns>Sequence of Ribbon Page view-models.</returns>
        IEnumerable<RibbonPageViewModel> CreateRibbonPages();
    }
}
