namespace ObroRio.EasyAccess.Common.Core.WindowsRegistry
{
    using System.Globalization;

    /// <summary>
    /// The user's language choice, kept in the registry as a culture id. 0 and 1 are no culture:
    /// they leave the choice to the system.
    /// </summary>
    public class LanguageSettings
    {
        private const string LanguageValueName = "Language";

        private readonly UserRegistrySettings registrySettings = new UserRegistrySettings();

        /// <summary>
        /// The stored culture id; 0 when none is stored.
        /// </summary>
        public int LoadLanguageFromRegistry()
        {
            int cultureId;
            return int.TryParse(this.registrySettings.GetRegistryValue(LanguageValueName), NumberStyles.Integer, CultureInfo.InvariantCulture, out cultureId) ? cultureId : 0;
        }

        public void SaveLanguageToRegistry(int cultureId)
        {
            this.registrySettings.SetRegistryValue(LanguageValueName, cultureId.ToString(CultureInfo.InvariantCulture));
        }

        public CultureInfo GetCultureInfoFromId(int cultureId)
        {
            return new CultureInfo(cultureId);
        }
    }
}
