/*
 * Builds the language choices for display from the repository's id-to-name pairs. It drops the
 * Unknown language and replaces each stored name with its localized text from the enum-name
 * resources.
 */
using System.Collections.Generic;
using System.Linq;
using ObroRio.EasyAccess.Common.Localization.Model.Common;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Application;
using ObroRio.EasyAccess.Data.Model.Common;

namespace ObroRio.EasyAccess.Common.Services.Settings
{
    public class LanguageOptionManager : ILanguageOptionManager
    {
        private readonly ILanguageOptionRepository languageOptionRepository;

        public LanguageOptionManager(
            ILanguageOptionRepository languageOptionRepository)
        {
            this.languageOptionRepository = languageOptionRepository;
        }

        public IDictionary<int, string> GetLanguageOptions()
        {
            // Each stored name serves as a resource key, and ResourceManager.GetString returns
            // null when the key is missing, so such an entry gets a null display text. The numeric
            // ids pass through unchanged as keys.
            var allLanguageOptions = languageOptionRepository
                                         .GetIdsAndNamesDictionary()
                                         .Where(x => x.Key != (int)Language.Unknown)
                                         .Select(x => new KeyValuePair<int, string>(x.Key, Localization.Model.Common.LanguageOption.EnumNames.ResourceManager.GetString(x.Value)))
                                         .ToDictionary(
                                         x => x.Key,
                                         x => x.Value);

            return allLanguageOptions;
        }
    }
}
