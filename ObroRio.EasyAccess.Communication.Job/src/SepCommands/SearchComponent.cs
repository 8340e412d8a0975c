namespace ObroRio.EasyAccess.Communication.Job.SepCommands
{
    /// <summary>
    /// Asks the programming device for the component in reach, on every interface it has; the
    /// answer is a <see cref="CommandResponses.Sep.SearchComponentResponse"/>.
    /// </summary>
    public class SearchComponent : SepCommand
    {
        /// <param name="softwareVersion">The firmware the component is known with.</param>
        /// <param name="companyCode">The company code of the locking plan.</param>
        /// <param name="systemCode">The system code.</param>
        /// <param name="loginLevel">The login level (1 user, 2 service).</param>
        /// <param name="searchNeutralComponents">Also find components that are not yet initialised.</param>
        /// <param name="emergencyPowerSupply">Power the component from the programming device.</param>
        public SearchComponent(string softwareVersion, int companyCode, int systemCode, int loginLevel, bool searchNeutralComponents, bool emergencyPowerSupply)
            : base(SepCommandCode.SearchComponent)
        {
            SoftwareVersion = softwareVersion;
            Writer.Write(true);
            Writer.Write(true);
            Writer.Write(true);
            Writer.Write(0, 24);
            Writer.Write(companyCode, 16);
            Writer.Write(systemCode, 8);
            Writer.Write(loginLevel, 8);
            Writer.Write(searchNeutralComponents);
            Writer.Write(emergencyPowerSupply);
        }

        /// <summary>
        /// The firmware the component is known with.
        /// </summary>
        public string SoftwareVersion { get; }
    }
}
