namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    /// <summary>It provides base for all view models.&#160; Various flags like busy, or possibility to access the <c>DetailsViewModel</c> are available.
    /// Most of functionality in this interface is applicable only for master grid.
    /// </summary>
    public interface IViewModelBase
    {
        /// <summary>It is set in setter.</summary>
        IIsBusyService BusyService { get; }

        /// <summary>Getter returns value of Busy property of <c>IBusyService</c>.&#160; Setter sets value of Busy property of <c>IBusyService</c>.</summary>
        bool IsBusy { get; set; }
    }
}
