namespace ObroRio.OssAccess.Host.Adapters;

/// <summary>
/// The database file lies in the folder the preference "database_location" names, which the
/// settings read as the database location; unset, it is the data folder. A configuration reload
/// reads the preference again, so the database context opens the file where it now lies.
/// </summary>
public class DatabaseLocationConfiguration(string dataDirectory) : ConfigurationProvider, IConfigurationSource
{
    public IConfigurationProvider Build(IConfigurationBuilder builder) => this;

    public override void Load()
    {
        var preferences = new PreferencesAdapter(dataDirectory);
        var location = preferences.Get<string>("database_location", null);
        if (string.IsNullOrEmpty(location))
        {
            preferences.Set("database_location", location = dataDirectory);
        }

        Data["AppSettings:ConnectionString"] = $"Filename={Path.Combine(location, "database.db")};Connection=shared";
    }
}
