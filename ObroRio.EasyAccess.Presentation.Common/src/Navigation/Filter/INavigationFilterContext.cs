using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Licensing;

namespace ObroRio.EasyAccess.Presentation.Common.Navigation.Filter
{
    /// <summary>Provides context for filtering of a navigation item.</summary>
    public interface INavigationFilterContext
    {
        /// <summary>Name of the current view.</summary>
        string ViewName { get; }

        /// <summary>Current philosophy.</summary>
        Philosophy Philosophy { get; }

        /// <summary>Flags whether is SeaNet variant is in use.</summary>
        bool IsSeaNet { get; }

        /// <summary>
        /// License data, so a filter can hide items the current license does not cover.
        /// </summary>
        ILicenseInfo License { get; }
    }
}
