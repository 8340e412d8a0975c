namespace ObroRio.EasyAccess.Communication.Job.VntCommands
{
    /// <summary>
    /// Makes the unit at the address store the medium parameters it was sent.
    /// </summary>
    public class SaveAllProfiles : VntCommand
    {
        public SaveAllProfiles(string address) : base("MSA", address)
        {
        }
    }
}
