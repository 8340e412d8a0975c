namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    /// <summary>
    /// Handles setting of coordinates of the mouse in the Grid view.
    /// No focus, nor bindings are promised!
    /// </summary>
    public interface IMouseCoordinatesObserver
    {
        /// <summary>
        /// Coordinates arrive per axis, so a consumer may see X updated before Y.
        /// </summary>
        void SetMouseX(double xCoordinate);
        void SetMouseY(double yCoordinate);
    }
}
