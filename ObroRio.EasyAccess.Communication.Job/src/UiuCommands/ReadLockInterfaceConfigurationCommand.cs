namespace ObroRio.EasyAccess.Communication.Job.UiuCommands
{
    /// <summary>
    /// Reads the configuration of the six lock interfaces; the answer is a <see cref="CommandResponses.Uiu.ReadLockInterfaceConfigurationResponse"/>.
    /// </summary>
    public class ReadLockInterfaceConfigurationCommand : UiuCommand
    {
        public ReadLockInterfaceConfigurationCommand() : base(UiuCommandCodes.ReadLockInterfaceConfiguration)
        {
        }
    }
}
