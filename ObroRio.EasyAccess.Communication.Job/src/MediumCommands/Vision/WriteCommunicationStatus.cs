namespace ObroRio.EasyAccess.Communication.Job.MediumCommands.Vision
{
    /// <summary>
    /// Switches the communication function of a Vision medium.
    /// </summary>
    public class WriteCommunicationStatus : VisionMediumCommand
    {
        public WriteCommunicationStatus(bool communication) : base(VisionMediumCommandCode.WriteCommunicationStatus)
        {
            Writer.Write(communication);
        }
    }
}
