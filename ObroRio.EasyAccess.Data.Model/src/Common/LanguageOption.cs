/*
 * Code table of language ids: 1 follows the operating system, and 2 to 4 select German, French and
 * English.
 */
namespace ObroRio.EasyAccess.Data.Model.Common
{
    public class LanguageOption : LocalizationKeyCodeTable
    {
        public const int LanguageDeterminedByOsKey = 1;
        
        public const int German = 2;
        
        public const int French = 3;
        
        public const int English = 4;
    }
}
