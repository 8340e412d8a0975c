namespace ObroRio.EasyAccess.Communication.Job.MediumCommands.Vision
{
    /// <summary>
    /// Selects the part of a Vision medium the following commands write: the LEGIC
    /// transponder (true) or the contact chip.
    /// </summary>
    public class SelectMedium : VisionMediumCommand
    {
        public SelectMedium(bool legic) : base(VisionMediumCommandCode.SelectMedium)
        {
            Writer.Write(legic);
        }
    }
}
