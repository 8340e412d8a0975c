// Stand-in for Logico.Navision.Components (licence key validation), which no registry here serves:
// only the members EasyAccess calls. It holds no licence data; nothing here is ever filled in.
namespace Logico.Navision.Components
{
    public abstract class LicenseBase
    {
        /// <summary>
        /// The licence format version of a validated key; null, as no key is ever validated.
        /// </summary>
        public string Version { get; protected set; }
    }
}
