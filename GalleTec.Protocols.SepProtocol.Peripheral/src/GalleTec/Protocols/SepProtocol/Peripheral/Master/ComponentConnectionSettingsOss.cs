namespace GalleTec.Protocols.SepProtocol.Peripheral.Master
{
    /// <summary>
    /// An OSS component connection is encrypted with AES/Grain-128 keyed by the startup medium's
    /// OSS stamp and UID and by the device key the OSS component search returns.
    /// </summary>
    public class ComponentConnectionSettingsOss : ComponentConnectionSettings
    {
        public byte[] stamp;

        public byte[] uid;

        public byte[] deviceKey;
    }
}
