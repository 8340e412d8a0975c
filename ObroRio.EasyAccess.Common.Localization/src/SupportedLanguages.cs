/*
 * Holds the two-letter language codes for English, German and French as string constants.
 */
namespace ObroRio.EasyAccess.Common.Localization
{
    public static class SupportedLanguages
    {
        public const string English = "en";
        public const string German = "de";
        public const string French = "fr";
    }
}
