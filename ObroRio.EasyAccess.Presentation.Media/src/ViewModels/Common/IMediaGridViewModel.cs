/*
 * Contract for a media grid view model exposing a read-write MediumFilter.
 */
namespace ObroRio.EasyAccess.Presentation.Media.ViewModels.Common
{
    using ObroRio.EasyAccess.Presentation.Common.Filters;

    public interface IMediaGridViewModel
    {
        #region Properties

        MediumFilter Filter { get; set; }

        #endregion Properties
    }
}
