using ObroRio.EasyAccess.Data.Model.GarbeRia;

namespace ObroRio.EasyAccess.Communication.Job.UiuCommands
{
    /// <summary>
    /// Writes the configuration of the six lock interfaces in the layout
    /// <see cref="CommandResponses.Uiu.ReadLockInterfaceConfigurationResponse"/> reads: per
    /// interface the status, the 16-bit cylinder code, the open and the lock timeout. An unset
    /// interface is written as zeros.
    /// </summary>
    public class WriteLockInterfaceConfigurationCommand : UiuCommand
    {
        public WriteLockInterfaceConfigurationCommand(UiuComponent[] components) : base(UiuCommandCodes.WriteLockInterfaceConfiguration)
        {
            for (int i = 0; i < 6; i++)
            {
                UiuComponent component = i < components.Length ? components[i] : null;
                Writer.Write(component != null && component.Status);
                Writer.Write(component?.CylinderCode ?? 0, 16);
                Writer.Write(component?.OpenTimeout ?? 0, 8);
                Writer.Write(component?.LockTimeout ?? 0, 8);
            }
        }
    }
}
