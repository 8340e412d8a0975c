namespace ObroRio.EasyAccess.Communication.Job.MediumCommands.Vision
{
    /// <summary>
    /// Stores the mutation number on a Vision medium (16 bits).
    /// </summary>
    public class WriteMutationNumber : VisionMediumCommand
    {
        public WriteMutationNumber(int mutationNumber) : base(VisionMediumCommandCode.WriteMutationNumber)
        {
            Writer.Write(mutationNumber, 16);
        }
    }
}
