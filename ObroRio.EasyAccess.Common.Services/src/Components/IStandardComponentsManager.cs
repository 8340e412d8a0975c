namespace ObroRio.EasyAccess.Common.Services.Components
{
    /// <summary>
    /// The component manager of Standard locking plans (<see cref="StandardComponentsManager"/>).
    /// </summary>
    public interface IStandardComponentsManager : IComponentsManager
    {
    }
}
