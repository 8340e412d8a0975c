// Stand-in for Logico.Navision.Components (licence key validation), which no registry here serves:
// the feature flags EasyAccess asks a licence about.
namespace Logico.Navision.Components
{
    public enum LicenseFeatures
    {
        e_SINGLE_USER_ONLY,
        e_BASIC,
        e_PRO,
        e_MECHANICS,
        e_VISUALIZATION,
        e_WEBLINK,
        e_MACADRESSE_BASED
    }
}
