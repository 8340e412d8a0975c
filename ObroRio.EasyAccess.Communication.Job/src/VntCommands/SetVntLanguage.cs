namespace ObroRio.EasyAccess.Communication.Job.VntCommands
{
    /// <summary>
    /// Sets the display language of the unit.
    /// </summary>
    public class SetVntLanguage : VntCommand
    {
        public SetVntLanguage(int languageId) : base("ALG", languageId)
        {
        }
    }
}
