/*
 * Contract for importing a configuration stream into a project, and exporting results, a full
 * versioned export or events.
 */
using ObroRio.OssAccess.Domain.Core.Entities.Projects;

namespace ObroRio.OssAccess.Infrastructure.Services;

public interface IHostSystemManager
{
    Task ImportAsync(Stream configFileStream, int projectId);

    Task ExportResultAsync(Project project, Stream inputStream, Stream outputStream);

    Task ExportFullAsync(Project project, Stream outputStream, string version);

    Task ExportEventsAsync(int projectId, Stream outputStream);
}
