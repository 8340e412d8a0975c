namespace ox.SpeedyMatrix.EasyAccess.My
{
    /// <summary>
    /// The application settings behind My.Settings; the program keeps none.
    /// </summary>
    internal sealed class MySettings : global::System.Configuration.ApplicationSettingsBase
    {
        internal static MySettings Default { get; } = (MySettings)Synchronized(new MySettings());
    }
}
