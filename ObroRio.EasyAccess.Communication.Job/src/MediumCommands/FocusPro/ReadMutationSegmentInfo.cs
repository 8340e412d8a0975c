namespace ObroRio.EasyAccess.Communication.Job.MediumCommands.FocusPro
{
    /// <summary>
    /// Reads where the job commands and results lie in the mutation segment; the answer is a
    /// <see cref="CommandResponses.Medium.ReadMutationSegmentInfoResponse"/>.
    /// </summary>
    public class ReadMutationSegmentInfo : MediumCommand
    {
        public ReadMutationSegmentInfo()
        {
            Writer.Write((int)FocusProMediumCommandCode.ReadMutationSegmentInfo, 8);
        }
    }
}
