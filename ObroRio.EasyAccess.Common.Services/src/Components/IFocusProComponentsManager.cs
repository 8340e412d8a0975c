namespace ObroRio.EasyAccess.Common.Services.Components
{
    /// <summary>
    /// The component manager of FocusPro locking plans (<see cref="FocusProComponentsManager"/>).
    /// </summary>
    public interface IFocusProComponentsManager : IComponentsManager
    {
    }
}
