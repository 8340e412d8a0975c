namespace ObroRio.EasyAccess.Communication.Job.UiuCommands
{
    /// <summary>
    /// Reads the identification of the unit; the answer is a <see cref="CommandResponses.Uiu.ReadIdentificationResponse"/>.
    /// </summary>
    public class ReadIdentificationCommand : UiuCommand
    {
        public ReadIdentificationCommand() : base(UiuCommandCodes.ReadIndentification)
        {
        }
    }
}
