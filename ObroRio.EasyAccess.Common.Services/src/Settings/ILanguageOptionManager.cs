/*
 * Exposes language options as a map from integer keys to strings.
 */
using System.Collections.Generic;

namespace ObroRio.EasyAccess.Common.Services.Settings
{
    public interface ILanguageOptionManager
    {
        IDictionary<int, string> GetLanguageOptions();
    }
}
