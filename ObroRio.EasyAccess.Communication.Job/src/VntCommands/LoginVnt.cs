namespace ObroRio.EasyAccess.Communication.Job.VntCommands
{
    /// <summary>
    /// Logs in to the unit, with a password where the unit asks for one.
    /// </summary>
    public class LoginVnt : VntCommand
    {
        public LoginVnt() : base("LGN")
        {
        }

        public LoginVnt(string password) : base("LGN", password)
        {
        }
    }
}
