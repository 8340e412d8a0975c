/*
 * Manages the sites of a project: adding one site or a batch, updating a site with an optional
 * picture, reading sites, counting their components, and deleting sites or a door group. Each
 * write first checks ids and existence and throws a ServiceException with a localized message on
 * failure. It then brackets the repository calls with BeginTransaction and CommitTransaction, and
 * on any exception it rolls back and rethrows. Pictures are uploaded through the file repository
 * inside that bracket but removed through the file storage service, so deleting a picture is done
 * by hand after commit or in the catch block.
 */
using ObroRio.OssAccess.Domain.Core;
using ObroRio.OssAccess.Domain.Core.Entities.Components;
using ObroRio.OssAccess.Domain.Core.Entities.FileStorage;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.Domain.Core.Entities.Sites;
using ObroRio.OssAccess.Domain.Core.ValueObjects;
using ObroRio.OssAccess.Localization.Strings;
using Microsoft.Extensions.Localization;

namespace ObroRio.OssAccess.Infrastructure.Services;

public class SiteService : ISiteService
{
    private readonly IUnitOfWork unitOfWork;
    private readonly IStringLocalizer<CommonStrings> localizer;
    private readonly IProjectRepository projectRepository;
    private readonly ISiteRepository siteRepository;
    private readonly IRepository<Component, int> componentRepository;
    private readonly IFileRepository fileRepository;
    private readonly IFileStorageService fileStorageService;

    /// <summary>
    /// The four repositories are resolved once from the injected unit of work, so every method
    /// works through the same unit of work that begins, commits and rolls back the transaction.
    /// </summary>
    public SiteService(IUnitOfWork unitOfWork, IStringLocalizer<CommonStrings> localizer, IFileStorageService fileStorageService)
    {
        this.unitOfWork = unitOfWork;
        this.localizer = localizer;
        this.fileStorageService = fileStorageService;
        projectRepository = unitOfWork.Repository<IProjectRepository>();
        siteRepository = unitOfWork.Repository<ISiteRepository>();
        componentRepository = unitOfWork.Repository<IRepository<Component, int>>();
        fileRepository = this.unitOfWork.Repository<IFileRepository>();
    }

    /// <summary>
    /// Checks run before the transaction opens: the project must exist, and the spec must find no
    /// registered site for this project, site Id and OssSiteId. A null imageData skips the picture
    /// entirely.
    /// </summary>
    public void Add(int? projectId, Site site, string mimeType, byte[] imageData)
    {
        ValidateId(projectId);

        var project = projectRepository.Find(projectId.Value);
        if (project == null)
        {
            throw new ServiceException(localizer["ProjectIdNotFound", projectId]);
        }

        var siteAlreadyRegisteredSpec = new SiteAlreadyRegisteredSpec(projectId.Value, site.Id, site.OssSiteId);

        if (siteRepository.Find(siteAlreadyRegisteredSpec) != null)
        {
            throw new ServiceException(localizer["SiteIdAlreadyRegistered", site.OssSiteId]);
        }

        // Only a new site with Id 0 is attached to the project's collection; a site with any other
        // Id is inserted without being added to the project again.
        if (site.Id == 0)
        {
            project.Add(site);
        }

        try
        {
            unitOfWork.BeginTransaction();
            siteRepository.Insert(site);
            projectRepository.Insert(project);

            if (imageData != null)
            {
                // AddImage builds its path from site.Id as it stands after the first Insert, and
                // the second Insert stores the image set on the site.
                AddImage(site, mimeType, imageData);
                siteRepository.Insert(site);
            }

            unitOfWork.CommitTransaction();
        }
        catch
        {
            unitOfWork.RollbackTransaction();
            // This runs whether or not a picture was given, removing the image folder for site.Id.
            DeleteImage(site.Id);
            throw;
        }
    }

    /// <summary>
    /// The batch path attaches every site to the project but checks no OssSiteId for duplicates and
    /// handles no pictures.
    /// </summary>
    public void Add(int? projectId, IReadOnlyCollection<Site> sites)
    {
        ValidateId(projectId);

        var project = projectRepository.Find(projectId.Value);
        if (project == null)
        {
            throw new ServiceException(localizer["ProjectIdNotFound", projectId]);
        }

        project.Add(sites);

        try
        {
            unitOfWork.BeginTransaction();
            siteRepository.InsertRange(sites);
            projectRepository.Insert(project);
            unitOfWork.CommitTransaction();
        }
        catch
        {
            unitOfWork.RollbackTransaction();
            throw;
        }
    }

    /// <summary>
    /// The door-group check is evaluated on the site object itself, before the stored site is
    /// looked up; Insert is also used to save changes to an existing site.
    /// </summary>
    public void Update(Site site, string mimeType, byte[] imageData)
    {
        var doorGroupRepeated = new SiteDoorGroupAlreadyRegisteredSpec();
        var doorGroupIsRepeated = doorGroupRepeated.IsSatisfiedBy(site);
        if (doorGroupIsRepeated)
        {
            throw new ServiceException(localizer["SiteDoorGroupIdAlreadyRegistered"]);
        }

        var registered = siteRepository.Find(site.Id);
        if (registered == null)
        {
            throw new ServiceException(localizer["SiteIdNotFound", site.Id]);
        }

        var ossSiteIdAlreadyRegisteredSpec = new SiteAlreadyRegisteredSpec(site.ProjectId, site.Id, site.OssSiteId);
        var existingSite = siteRepository.Find(ossSiteIdAlreadyRegisteredSpec);
        if (existingSite != null)
        {
            throw new ServiceException(localizer["SiteIdAlreadyRegistered", site.OssSiteId]);
        }

        try
        {
            unitOfWork.BeginTransaction();
            AddImage(site, mimeType, imageData);
            siteRepository.Insert(site);
            unitOfWork.CommitTransaction();
            // After commit, a site left without an image has its stored image folder removed; when
            // imageData is null and the site already had an image, AddImage leaves it untouched
            // and nothing is deleted.
            if (site.Image == null)
            {
                DeleteImage(site.Id);
            }
        }
        catch
        {
            unitOfWork.RollbackTransaction();
            // The rolled-back site still names a picture that was stored before this update.
            if (registered.Image == null)
            {
                DeleteImage(site.Id);
            }
            throw;
        }
    }

    /// <summary>
    /// The message for a missing site here is built inline rather than localized.
    /// </summary>
    public Site Get(int? id, bool eagerLoading, int eagerDepth)
    {
        ValidateId(id);

        var site = siteRepository.Find(id.Value, eagerLoading);
        if (site == null)
        {
            throw new ServiceException($"Site was not found with this Id: {id}");
        }

        return site;
    }

    /// <summary>
    /// Total entries and non-null entries of the last-initialization collection: for [a, null, b]
    /// the result is (3, 2), and a null collection gives (0, 0).
    /// </summary>
    public (int, int) GetComponentCountAndInitializedCount(int? id)
    {
        ValidateId(id);

        var collection = siteRepository.GetComponentsLastInit(id.Value);

        return collection == null ? (0, 0) : (collection.Count, collection.Count(a => a != null));
    }

    /// <summary>
    /// A missing id is a silent no-op. Components are deleted before the site, and the project
    /// drops the site before its own Insert.
    /// </summary>
    public void Delete(int? id)
    {
        ValidateId(id);

        try
        {
            var site = siteRepository.Find(id.Value);
            if (site != null)
            {
                unitOfWork.BeginTransaction();
                componentRepository.DeleteRange(site.Components);
                siteRepository.Delete(site);

                var project = projectRepository.Find(site.ProjectId);
                if (project != null)
                {
                    project.Remove(site);
                    projectRepository.Insert(project);
                }

                unitOfWork.CommitTransaction();

                // With deep set, the whole site/{id}/ folder is removed, and only after the commit
                // succeeds.
                DeleteImage(site.Id, true);
            }
        }
        catch
        {
            unitOfWork.RollbackTransaction();
            throw;
        }
    }

    public void Delete(IEnumerable<Site> sites)
    {
        foreach (var site in sites)
        {
            ValidateId(site.Id);
        }

        try
        {
            unitOfWork.BeginTransaction();

            componentRepository.DeleteRange(sites.SelectMany(a => a.Components));
            siteRepository.DeleteRange(sites);

            if (sites.Any())
            {
                // Every site in the batch is removed from the project of the first site only.
                var project = projectRepository.Find(sites.First().ProjectId);
                if (project != null)
                {
                    project.Remove(sites);
                    projectRepository.Insert(project);
                }
            }

            unitOfWork.CommitTransaction();

            foreach (var site in sites)
            {
                DeleteImage(site.Id, true);
            }
        }
        catch
        {
            unitOfWork.RollbackTransaction();
            throw;
        }
    }

    /// <summary>
    /// The site is loaded eagerly so its components are present. RemoveDoorGroup changes the site
    /// in memory before the transaction, and the components are saved after the site.
    /// </summary>
    public Site DeleteDoorGroup(int siteId, int doorGroupId)
    {
        ValidateId(siteId);

        var site = siteRepository.Find(siteId, true);
        if (site == null)
        {
            throw new ServiceException(localizer["SiteIdNotFound", siteId]);
        }

        site.RemoveDoorGroup(doorGroupId);
        try
        {
            unitOfWork.BeginTransaction();
            siteRepository.Insert(site);
            componentRepository.UpdateRange(site.Components);
            unitOfWork.CommitTransaction();
        }
        catch
        {
            unitOfWork.RollbackTransaction();
            throw;
        }

        return site;
    }

    public IEnumerable<Site> Find(ISpecification<Site> specification, bool eagerLoading = true)
    {
        return siteRepository.FindAll(specification, eagerLoading);
    }

    /// <summary>
    /// Only a missing value is rejected; zero and negative ids pass.
    /// </summary>
    private void ValidateId(int? id)
    {
        if (!id.HasValue)
        {
            throw new ArgumentNullException(nameof(id));
        }
    }

    private void AddImage(Site site, string mimeType, byte[] imageData)
    {
        if (imageData != null)
        {
            // For ProjectId 4 and Id 9, the image is stored under project/4/site/9/image.
            var image = FileStorageObject.Create($"project/{site.ProjectId}/site/{site.Id}/image", imageData, mimeType);
            site.SetImage(image);
            fileRepository.Upload(image);
        }
    }

    private void DeleteImage(int siteId, bool deep = false)
    {
        // With deep false the path is site/9/image; with deep true it is site/9/, the whole folder
        // for site 9.
        var lastFolder = deep ? string.Empty : "image";
        fileStorageService.Delete($"site/{siteId}/{lastFolder}");
    }
}
