namespace ObroRio.EasyAccess.Communication.Job.UiuCommands
{
    /// <summary>
    /// Reads the state of the six lock interfaces; the answer is a <see cref="CommandResponses.Uiu.ReadInterfaceStatusResponse"/>.
    /// </summary>
    public class ReadInterfaceStatusCommand : UiuCommand
    {
        public ReadInterfaceStatusCommand() : base(UiuCommandCodes.ReadInterfaceStatus)
        {
        }
    }
}
