namespace ObroRio.EasyAccess.Presentation.Common.Capabilities
{
    /// <summary>
    /// A detail dialog's view model; its controller hands it the entity view model to edit.
    /// </summary>
    public interface IDetailViewModel<TViewModel>
    {
        TViewModel EntityViewModel { get; set; }
    }
}
