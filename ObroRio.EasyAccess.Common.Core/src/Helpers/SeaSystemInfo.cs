namespace ObroRio.EasyAccess.Common.Core.Helpers
{
    using System.Reflection;

    /// <summary>
    /// Facts about the running application.
    /// </summary>
    public static class SeaSystemInfo
    {
        /// <summary>
        /// The version of the program that was started (its entry assembly), e.g. "2.8.0.0".
        /// </summary>
        public static string GetApplicationVersion()
        {
            var assembly = Assembly.GetEntryAssembly() ?? typeof(SeaSystemInfo).Assembly;
            return assembly.GetName().Version.ToString();
        }
    }
}
