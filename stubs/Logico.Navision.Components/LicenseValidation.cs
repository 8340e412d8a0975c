// Stand-in for Logico.Navision.Components (licence key validation), which no registry here serves.
// It validates nothing: ValidateLicenseKey refuses every key, made-up or real, so no start gets a
// licence through it and the EasyAccess licence check stays in force.
namespace Logico.Navision.Components
{
    public class LicenseValidation : LicenseBase
    {
        public long ID { get; private set; }

        public string Mastercode { get; private set; }

        public string LicenseOwner { get; private set; }

        /// <summary>
        /// Always false: this stand-in accepts no key.
        /// </summary>
        public bool ValidateLicenseKey(string licenseKey)
        {
            return false;
        }

        /// <summary>
        /// Always false: without a validated key there is no feature.
        /// </summary>
        public bool IsFeature(LicenseFeatures feature)
        {
            return false;
        }
    }
}
