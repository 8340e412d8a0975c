using IDEALSoftware.VpeProfessional;

namespace ox.SpeedyMatrix.Print.Licenser
{
    /// <summary>
    /// Licenses a new VPE control before its document is opened. The licence key is not part of this source
    /// and the VPE stand-in takes none, so the control is handed on as it is.
    /// </summary>
    internal static class IdealLicenseManager
    {
        public static void License(VpeControl oVPE)
        {
        }
    }
}
