using CommandLine;

namespace ObroRio.EasyAccess.Presentation.Main
{
    /// <summary>
    /// The user name and locking plan must be given; the password may be left out.
    /// </summary>
    public class CommandLineOptions
    {
        [Option('u', "user", Required = true)]
        public string UserName { get; set; }

        /// <summary>
        /// When omitted, Password is an empty string rather than null.
        /// </summary>
        [Option('p', "password", Required = false, Default = "")]
        public string Password { get; set; }

        [Option('l', "lockingplan", Required = true)]
        public string LockingPlan { get; set; }
    }
}
