namespace ObroRio.EasyAccess.Communication.Job.MediumCommands.Vision
{
    /// <summary>
    /// Switches the time zone check of a Vision medium.
    /// </summary>
    public class WriteTimeZoneStatus : VisionMediumCommand
    {
        public WriteTimeZoneStatus(bool enabled) : base(VisionMediumCommandCode.WriteTimeZoneStatus)
        {
            Writer.Write(enabled);
        }
    }
}
