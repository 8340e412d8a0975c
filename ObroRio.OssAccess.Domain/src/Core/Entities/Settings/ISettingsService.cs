/*
 * Stores and reads the single general settings object.
 */
namespace ObroRio.OssAccess.Domain.Core.Entities.Settings;

public interface ISettingsService
{
    void Save(GeneralSettings settings);

    GeneralSettings Get();
}
