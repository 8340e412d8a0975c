using System.Configuration;

namespace GalleTec.Protocols.SepProtocol.Peripheral.Properties
{
    /// <summary>
    /// User settings of the library: the OSS stamp and the UID of the last startup medium found,
    /// kept by the search responses.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string OssStamp
        {
            get { return (string)this[nameof(OssStamp)]; }
            set { this[nameof(OssStamp)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string CredentialUid
        {
            get { return (string)this[nameof(CredentialUid)]; }
            set { this[nameof(CredentialUid)] = value; }
        }
    }
}
