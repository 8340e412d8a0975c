/*
 * Keeps a single general settings record in the repository and copies its database location into
 * the application preferences. Save and Get both use the first stored record, or create and insert
 * a default one through CreateSettings when none exists. Save merges the given values inside a
 * transaction and writes the preference before committing. Any failure rolls back and rethrows.
 */
using ObroRio.OssAccess.Domain.Core;
using ObroRio.OssAccess.Domain.Core.Entities.Settings;
using ObroRio.OssAccess.Infrastructure.Adapters;

namespace ObroRio.OssAccess.Infrastructure.Services;

/// <inheritdoc cref="ISettingsService"/>
public class SettingsService : ISettingsService
{
    /// <inheritdoc cref="IUnitOfWork"/>
    private readonly IUnitOfWork unitOfWork;

    /// <inheritdoc cref="IRepository{GeneralSettings, int}"/>
    private readonly IRepository<GeneralSettings, int> settingsRepository;

    /// <summary>
    /// Adapter for the application preferences.
    /// </summary>
    private readonly IPreferencesAdapter preferences;

    /// <inheritdoc cref="SettingsService"/>
    public SettingsService(IUnitOfWork unitOfWork, IPreferencesAdapter preferences)
    {
        this.unitOfWork = unitOfWork;
        this.preferences = preferences;

        this.settingsRepository = this.unitOfWork.Repository<IRepository<GeneralSettings, int>>();
    }

    /// <inheritdoc cref="ISettingsService.Save(GeneralSettings)"/>
    public void Save(GeneralSettings settings)
    {
        try
        {
            this.unitOfWork.BeginTransaction();
            // Only the first record is used. With an empty table, the default is created here
            // inside the transaction, so a rollback also covers its insert.
            var settingsEntity = this.settingsRepository.FindAll(true).FirstOrDefault() ?? this.CreateSettings();
            settingsEntity.Update(settings);

            this.settingsRepository.Insert(settingsEntity);
            this.preferences.Set("database_location", settingsEntity.DatabaseLocation);

            this.unitOfWork.CommitTransaction();
        }
        catch
        {
            // The transaction is rolled back and the error is passed on to the caller.
            this.unitOfWork.RollbackTransaction();
            throw;
        }
    }

    /// <inheritdoc cref="ISettingsService.Get"/>
    public GeneralSettings Get()
    {
        var settingsEntity = this.settingsRepository.FindAll(true).FirstOrDefault() ?? this.CreateSettings();
        // Here the database location is taken from preferences, not from the stored record.
        // CreateSettings may run here outside any transaction.
        settingsEntity.Update(null, this.preferences.Get<string>("database_location"));
        return settingsEntity;
    }

    private GeneralSettings CreateSettings()
    {
        GeneralSettings settings = GeneralSettings.Create();
        this.settingsRepository.Insert(settings);
        return settings;
    }
}
