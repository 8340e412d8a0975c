using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Domain.Core;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.Domain.Core.Entities.FileStorage;
using ObroRio.OssAccess.Localization.Strings;
using ObroRio.OssAccess.Domain.Core.Entities.Components;
using ObroRio.OssAccess.Domain.Core.Entities.Sites;

namespace ObroRio.OssAccess.Infrastructure.Services;

/// <inheritdoc cref="IProjectService"/>
public class ProjectService : IProjectService
{
    /// <summary>
    /// Instance of <see cref="UnitOfWork"/>.
    /// </summary>
    private readonly IUnitOfWork unitOfWork;

    /// <summary>
    /// Helper to receive localized values from resource files.
    /// </summary>
    private readonly IStringLocalizer<CommonStrings> localizer;

    /// <summary>
    /// Repository to handle <see cref="Project"/>s.
    /// </summary>
    private readonly IProjectRepository projectRepository;

    /// <summary>
    /// Repository to handle <see cref="Site"/>s.
    /// </summary>
    private readonly ISiteRepository siteRepository;

    /// <summary>
    /// Repository to handle <see cref="Component"/>s.
    /// </summary>
    private readonly IRepository<Component, int> componentRepository;

    /// <summary>
    /// Repository to handle files.
    /// </summary>
    private readonly IFileRepository fileRepository;

    /// <summary>
    /// Service to handle file system operations.
    /// </summary>
    private readonly IFileStorageService fileStorageService;

    public ProjectService(IUnitOfWork unitOfWork, IStringLocalizer<CommonStrings> localizer, IFileStorageService fileStorageService)
    {
        this.unitOfWork = unitOfWork;
        this.localizer = localizer;
        this.fileStorageService = fileStorageService;

        // Repositories come from the unit of work so that their writes share its transactions.
        this.projectRepository = this.unitOfWork.Repository<IProjectRepository>();
        this.siteRepository = this.unitOfWork.Repository<ISiteRepository>();
        this.componentRepository = this.unitOfWork.Repository<IRepository<Component, int>>();
        this.fileRepository = this.unitOfWork.Repository<IFileRepository>();
    }

    /// <inheritdoc cref="IProjectService.SetActive(int?, bool)"/>
    public void SetActive(int? id, bool status)
    {
        // Wraps the toggle in a transaction so the target and the deactivated projects of the same
        // kind are saved together or not at all.
        this.unitOfWork.DoWithTransaction(() =>
        {
            this.SetActiveInternal(id, status);
        });
    }

    /// <inheritdoc cref="IProjectService.Add(Project, string, byte[])"/>
    public void Add(Project project, string mimeType, byte[] imageData)
    {
        Project entityOfPrevId = null;
        try
        {
            this.unitOfWork.BeginTransaction();

            // Looked up before the insert, so a null result means the project is new rather than
            // being edited.
            entityOfPrevId = this.projectRepository.Find(project.Id, false, -1);
            this.projectRepository.Insert(project);
            // Only when the entity is NEW and no other Equals Projetct type is active then set active
            // Dont change active state if the user edits a Project
            if (entityOfPrevId == null && !this.EqualActiveProjectsExists(project))
            {
                this.SetActiveInternal(project.Id, true);
            }

            // Add image on the same transaction because database table for images has a foreign key for the project
            if (imageData != null)
            {
                this.AddImage(project, mimeType, imageData);
                // Saved a second time so the image reference set by AddImage is persisted in the
                // same transaction.
                this.projectRepository.Insert(project);
            }

            this.unitOfWork.CommitTransaction();
        }
        catch
        {
            this.unitOfWork.RollbackTransaction();
            // The uploaded file is not covered by the database rollback, so it is removed
            // explicitly when no image was stored before.
            if (entityOfPrevId?.Image == null)
            {
                this.DeleteImage(project.Id);
            }
            throw;
        }
    }

    /// <inheritdoc cref="IProjectService.Update(Project, string, byte[])"/>
    public void Update(Project project, string mimeType, byte[] imageData)
    {
        Project entityOfPrevId = null;
        try
        {
            // This lookup runs before the transaction, so a missing id throws before any
            // transaction is begun.
            entityOfPrevId = this.projectRepository.Find(project.Id, false, -1);
            if (entityOfPrevId == null)
            {
                throw new ServiceException(this.localizer["ProjectIdNotFound", project.Id]);
            }

            this.unitOfWork.BeginTransaction();

            // Add new image if given
            this.AddImage(project, mimeType, imageData);
            // AddImage does nothing when imageData is null, and the project is then saved with
            // whatever image it already carries.
            this.projectRepository.Insert(project);


            this.unitOfWork.CommitTransaction();
            // Remove old image after commit completed
            if (project.Image == null)
            {
                this.DeleteImage(project.Id);
            }
        }
        catch
        {
            // Also reached when the id was not found, before any transaction was begun.
            this.unitOfWork.RollbackTransaction();
            // Deletes the image file on failure only when no image was stored before this update.
            if (entityOfPrevId?.Image == null)
            {
                this.DeleteImage(project.Id);
            }
            throw;
        }
    }

    /// <inheritdoc cref="IProjectService.Get(int?, bool, int)"/>
    public Project Get(int? id, bool eagerLoading, int eagerDepth)
    {
        this.ValidateId(id);
        var entity = this.projectRepository.Find(id.Value, eagerLoading, eagerDepth);
        if (entity == null)
        {
            throw new ServiceException($"Project was not found with this Id: {id}");
        }

        return entity;
    }

    /// <inheritdoc cref="IProjectService.GetAll(bool)"/>
    public IEnumerable<Project> GetAll(bool eagerLoading)
    {
        return this.projectRepository.FindAll(eagerLoading);
    }

    /// <inheritdoc cref="IProjectService.Find(ISpecification{Project}, bool)"/>
    public IEnumerable<Project> Find(ISpecification<Project> specification, bool eagerLoading = true)
    {
        return this.projectRepository.FindAll(specification, eagerLoading);
    }

    /// <inheritdoc cref="IProjectService.GetComponentCountAndInitializedCount(int?)"/>
    public (int, int) GetComponentCountAndInitializedCount(int? id)
    {
        this.ValidateId(id);
        var objects = this.projectRepository.GetComponentsLastInit(id.Value);
        if (objects == null)
        {
            return (0, 0);
        }

        // Each entry is one component; a non-null entry counts as initialized. Example: [t1, null,
        // t2] gives (3, 2).
        return (objects.Count, objects.Count(a => a != null));
    }

    public void Delete(int? id)
    {
        this.ValidateId(id);
        try
        {
            var entity = this.projectRepository.Find(id.Value, false, -1);
            if (entity != null)
            {
                this.unitOfWork.BeginTransaction();
                // Components and sites are deleted before the project itself.
                this.componentRepository.Delete(new EntitiesOfProjectSpec<Component>(id.Value));
                this.siteRepository.Delete(new EntitiesOfProjectSpec<Site>(id.Value));
                this.projectRepository.Delete(id.Value);
                this.unitOfWork.CommitTransaction();

                // Deep delete removes the whole project folder, and only after the database commit
                // succeeded.
                this.DeleteImage(entity.Id, true);
            }
        }
        catch
        {
            this.unitOfWork.RollbackTransaction();
            throw;
        }
    }
    /// <inheritdoc cref="IProjectService.Delete(IEnumerable{Project})"/>
    public void Delete(IEnumerable<Project> entities)
    {
        throw new NotSupportedException();
    }

    /// <inheritdoc cref="IProjectService.EqualActiveProjectsExists(Project)"/>
    public bool EqualActiveProjectsExists(Project project)
    {
        ISpecification<Project> spec = new ProjectActiveSpec(project.GetIdentifier(), project.StampLength, true);
        // Excludes the project itself, so a project that is already active does not count as a
        // conflict with itself.
        return this.projectRepository.FindAll(spec, false).Where(a => a.Id != project.Id).ToList().Any();
    }

    /// <summary>
    /// Validate <see cref="Project.Id"/>.
    /// </summary>
    /// <param name="id"><see cref="Project.Id"/> to validate.</param>
    /// <exception cref="ArgumentNullException"></exception>
    private void ValidateId(int? id)
    {
        if (!id.HasValue)
        {
            throw new ArgumentNullException(nameof(id));
        }
    }

    /// <summary>
    /// Toggles the active state. Only one project can be active.
    /// <br/>
    /// Method sets given <paramref name="id"/> to the given <paramref name="status"/> and set the active-state from other
    /// project of the same type to inactive.
    /// </summary>
    /// <param name="id"><see cref="Project.Id"/> to be updated.</param>
    /// <param name="status">Status to set.</param>
    /// <exception cref="ServiceException">When <see cref="Project"/> with given <paramref name="id"/> was not found.</exception>
    private void SetActiveInternal(int? id, bool status)
    {
        this.ValidateId(id);

        var entity = this.projectRepository.Find(id.Value, false, -1);
        if (entity == null)
        {
            throw new ServiceException(this.localizer["ProjectIdNotFound", id]);
        }

        // Only changed in memory here; it is saved at the end, after the other projects.
        entity.Active = status;

        // Projects of the same kind are those with an equal identifier and stamp length that are
        // currently active.
        ISpecification<Project> spec = new ProjectActiveSpec(entity.GetIdentifier(), entity.StampLength, true);
        var list = this.projectRepository.FindAll(spec, false).Where(a => a.Id != entity.Id).ToList();
        // Deactivating changes only this project and may leave no project of its kind active.
        if (status)
        {
            foreach (var project in list)
            {
                project.Active = false;
                this.projectRepository.Insert(project);
            }
        }

        this.projectRepository.Insert(entity);
    }

    /// <summary>
    /// Add and set image to the given <paramref name="project"/>.
    /// </summary>
    /// <param name="project">Project to set the given image.</param>
    /// <param name="mimeType">Mime type of the <paramref name="imageData"/>.</param>
    /// <param name="imageData">Image data.</param>
    private void AddImage(Project project, string mimeType, byte[] imageData)
    {
        if (imageData != null)
        {
            // Uses a fixed path per project id, so a new image replaces the old one at the same
            // location.
            var fileObj = FileStorageObject.Create($"project/{project.Id}/image", imageData, mimeType);
            project.SetImage(fileObj);
            this.fileRepository.Upload(fileObj);
        }
    }

    /// <summary>
    /// Delete image of the given <paramref name="projectId"/>.<br/>
    /// </summary>
    /// <param name="projectId"><see cref="Project.Id"/> to delete the image.</param>
    /// <param name="deep">Whether all content of director should be deleted.</param>
    private void DeleteImage(int projectId, bool deep = false)
    {
        // An empty name ends the path in the project folder, so deep deletion targets the whole
        // folder.
        var imageName = deep ? string.Empty : "image";
        fileStorageService.Delete($"project/{projectId}/{imageName}");
    }
}
