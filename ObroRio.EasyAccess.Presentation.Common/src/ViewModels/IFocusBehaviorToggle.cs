namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    /// <summary>
    /// Provides <c>bool</c> value for the observer to decide if the first row in observed ViewModel list should be focused.
    /// </summary>
    public interface IFocusBehaviorToggle
    {
        /// <summary>
        /// Read by the observer to decide whether to focus the first row; settable so it can be
        /// reset after use.
        /// </summary>
        bool SetFirstRow { get; set; }
    }
}
