using System.Collections.ObjectModel;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    /// <summary>UniversalGrid TimeProfile view model.</summary>
    public interface ITimeProfileItem : IClickableId
    {
        /// <summary>View-model for sub-grid.</summary>
        string Name { get; }

        /// <summary>View-model for sub-grid.</summary>
        string Description { get; }

        /// <summary>View-model for sub-grid.</summary>
        ObservableCollection<ITimeZoneItem> TimeZones { get;}
    }
}
