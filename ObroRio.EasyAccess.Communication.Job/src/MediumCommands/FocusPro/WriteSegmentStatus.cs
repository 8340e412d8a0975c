namespace ObroRio.EasyAccess.Communication.Job.MediumCommands.FocusPro
{
    /// <summary>
    /// Marks the connected segment as being written (1) while a job loads it, or valid (0).
    /// </summary>
    public class WriteSegmentStatus : MediumCommand
    {
        public WriteSegmentStatus(bool mutationActive)
        {
            Writer.Write((int)FocusProMediumCommandCode.WriteSegmentStatus, 8);
            Writer.Write(mutationActive);
        }
    }
}
