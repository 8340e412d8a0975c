namespace ObroRio.EasyAccess.Communication.Job.MediumCommands.Vision
{
    /// <summary>
    /// Enters a cylinder (16-bit cylinder code) into the cylinder list of a Vision medium.
    /// </summary>
    public class EnableComponent : VisionMediumCommand
    {
        public EnableComponent(int cylinderCode) : base(VisionMediumCommandCode.EnableComponent)
        {
            Writer.Write(cylinderCode, 16);
        }
    }
}
