/*
 * Contract for exporting a project to a file, reading project data back, or importing it into a
 * given project.
 */
using ObroRio.OssAccess.Domain.Core.Entities.Projects;

namespace ObroRio.OssAccess.Infrastructure;

public interface IProjectExportService
{
    Task<FileInfo> Export(Project project);

    Task<Project?> ImportProjectData(FileInfo backupFile);

    Task ImportToProject(FileInfo backupFile, Project project);
}
