namespace ObroRio.EasyAccess.Service.Core.Properties
{
    using System.Configuration;

    /// <summary>
    /// The service's application settings, read from the applicationSettings section of the
    /// service program's configuration file.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// The number of the locking plan the service works on.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string LockingPlanNumber => (string)this["LockingPlanNumber"];
    }
}
