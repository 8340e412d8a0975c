namespace ObroRio.EasyAccess.Common.Services.Components
{
    /// <summary>
    /// The component manager of Focus locking plans (<see cref="FocusComponentsManager"/>).
    /// </summary>
    public interface IFocusComponentsManager : IComponentsManager
    {
    }
}
