namespace ObroRio.EasyAccess.Communication.Job.MediumCommands.Vision
{
    /// <summary>
    /// Writes the status flags of a Vision medium, one byte each: validation, battery change
    /// function, removal function.
    /// </summary>
    public class WriteMediumStatus2 : VisionMediumCommand
    {
        public WriteMediumStatus2(bool validation, bool batteryChange, bool removal) : base(VisionMediumCommandCode.WriteMediumStatus2)
        {
            Writer.Write(validation);
            Writer.Write(batteryChange);
            Writer.Write(removal);
        }
    }
}
