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

        /// <summary>
        /// The ids are the language option keys the settings store: 2 German, 3 French, 4 English.
        /// </summary>
        public CultureInfo GetCultureInfoFromId(int cultureId)
        {
            switch (cultureId)
            {
                case 2:
                    return new CultureInfo("de");
                case 3:
                    return new CultureInfo("fr");
                case 4:
                    return new CultureInfo("en");
                default:
                    return new CultureInfo(cultureId);
            }
        }
    }
}
