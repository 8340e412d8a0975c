/*
 * GetLocalized matches only the exact codes "fr" and "en". Any other code, including "FR" or null,
 * returns the German text.
 */
namespace ObroRio.OssAccess.Domain.Devices.Entities.Update;

public class TranslatedText
{
    public string DE { get; set; }

    public string EN { get; set; }

    public string FR { get; set; }

    public string GetLocalized(string languageCode)
    {
        return languageCode switch
        {
            "fr" => FR,
            "en" => EN,
            _ => DE
        };
    }
}
