namespace ObroRio.EasyAccess.Communication.Job.MediumCommands.Vision
{
    /// <summary>
    /// Clears the cylinder list of a Vision medium.
    /// </summary>
    public class EraseComponentList : VisionMediumCommand
    {
        public EraseComponentList() : base(VisionMediumCommandCode.EraseComponentList)
        {
        }
    }
}
