/*
 * Creates, updates, reads and deletes site components, keeping each site's component list in step
 * with the component repository. Every write runs between BeginTransaction and CommitTransaction
 * of the shared unit of work, and any exception rolls back and is rethrown. The single-component
 * Add stores supplied image data through the file repository or falls back to a default image
 * chosen by component type. Deletes remove stored images through the file storage service only
 * after the commit.
 */
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Domain.Core;
using ObroRio.OssAccess.Domain.Core.Entities.Components;
using ObroRio.OssAccess.Domain.Core.Entities.FileStorage;
using ObroRio.OssAccess.Domain.Core.Entities.Sites;
using ObroRio.OssAccess.Localization.Strings;

namespace ObroRio.OssAccess.Infrastructure.Services;

public class ComponentService : IComponentService
{
	private readonly IUnitOfWork unitOfWork;
	private readonly IStringLocalizer<CommonStrings> localizer;
	private readonly ISiteRepository siteRepository;
	private readonly IRepository<Component, int> componentRepository;
	private readonly IFileRepository fileRepository;
	private readonly IFileStorageService fileStorageService;
	private readonly IConfiguration configuration;
	
	public ComponentService(IUnitOfWork unitOfWork, IStringLocalizer<CommonStrings> localizer, IFileStorageService fileStorageService, IConfiguration configuration)
	{
		this.unitOfWork = unitOfWork;
		this.localizer = localizer;
		this.fileStorageService = fileStorageService;
		this.configuration = configuration;
		// All three repositories come from the same unit of work, so their writes share its
		// transaction.
		siteRepository = unitOfWork.Repository<ISiteRepository>();
		componentRepository = unitOfWork.Repository<IRepository<Component, int>>();
		fileRepository = this.unitOfWork.Repository<IFileRepository>();
	}
	
	/// <inheritdoc />
	public void Add(int? siteId, Component component, string mimeType, byte[] imageData)
	{
		// ValidateId throws on a null id, so siteId!.Value is only reached with a value.
		this.ValidateId(siteId);
		Site? site = siteRepository.Find(siteId!.Value);
		if (site is null)
		{
			throw new ServiceException(localizer["SiteIdNotFound", siteId]);
		}

		// The site holds each door id once.
		if (!site.AddComponent(component))
		{
			// AddComponent returns false when the door id is already taken; this is checked before
			// any transaction begins, so a rejected component writes nothing.
			throw new ServiceException(localizer["DoorIdAlreadyRegistered", component.DoorId]);
		}

		try
		{
			unitOfWork.BeginTransaction();
			componentRepository.Insert(component);
			// Supplied image data wins; the default image is only set when no data is given and
			// the component has no image yet.
			if (imageData != null)
			{
				this.AddImage(site, component, mimeType, imageData);
			}
			else if (component.Image == null)
			{
				this.SetDefaultImage(component);
			}

			componentRepository.Insert(component);
			siteRepository.Insert(site);
			unitOfWork.CommitTransaction();
		}
		catch
		{
			unitOfWork.RollbackTransaction();
			// After the rollback, DeleteImage asks the file storage service to remove files for
			// this component id, and then the original exception is rethrown.
			this.DeleteImage(component.Id);
			throw;
		}
	}

	/// <inheritdoc />
	public void Update(Component component, string mimeType, byte[] imageData)
	{
		// Update requires an existing component and throws before any transaction when the id is
		// unknown.
		if (componentRepository.Find(component.Id, false) is null)
		{
			throw new ServiceException($"Component was not found with this Id: {component.Id}");
		}

		// A component matching ComponentAlreadyRegisteredSpec for this site id, component id and
		// door id makes the update fail with the same localized message that Add uses.
		if (componentRepository.Find(new ComponentAlreadyRegisteredSpec(component.SiteId, component.Id, component.DoorId), false) != null)
		{
			throw new ServiceException(localizer["DoorIdAlreadyRegistered", component.DoorId]);
		}

		try
		{
			unitOfWork.BeginTransaction();
			// AddImage does nothing when imageData is null, so the component keeps the image it
			// was passed with; the site is looked up only to build the storage path.
			this.AddImage(siteRepository.Find(component.SiteId, false)!, component, mimeType, imageData);
			componentRepository.Insert(component);
			unitOfWork.CommitTransaction();
		}
		catch
		{
			unitOfWork.RollbackTransaction();
			throw;
		}
	}

	/// <inheritdoc />
	public void Add(int? siteId, IReadOnlyCollection<Component> components)
	{
		this.ValidateId(siteId);
		Site? site = siteRepository.Find(siteId!.Value);
		if (site is null)
		{
			throw new ServiceException(localizer["SiteIdNotFound", siteId]);
		}

		// No image or default image is set for components added here.
		site.AddComponents(components);
		
		try
		{
			unitOfWork.BeginTransaction();
			componentRepository.InsertRange(components);
			siteRepository.Insert(site);
			unitOfWork.CommitTransaction();
		}
		catch
		{
			unitOfWork.RollbackTransaction();
			throw;
		}
	}
	
	/// <inheritdoc />
	public Component Get(int? id, bool eagerLoading, int eagerDepth)
	{
		// Throws a ServiceException naming the id when no component has it, so callers never get
		// null.
		this.ValidateId(id);
		Component? component = this.componentRepository.Find(id!.Value, eagerLoading);
		if (component is null)
		{
			throw new ServiceException($"Component was not found with this Id: {id}");
		}

		return component;
	}
	
	/// <inheritdoc />
	public void Delete(int? id)
	{
		this.ValidateId(id);
		try
		{
			// An unknown id is not an error: nothing is deleted and no transaction is begun.
			Component? component = componentRepository.Find(id!.Value, true);
			if (component != null)
			{
				this.unitOfWork.BeginTransaction();
				this.componentRepository.Delete(component);
				Site? site = this.siteRepository.Find(component.SiteId);
				if (site != null)
				{
					site.RemoveComponent(component);
					siteRepository.Insert(site);
				}

				this.unitOfWork.CommitTransaction();
				// The image is deleted only after the commit, so a failed delete leaves the stored
				// image in place.
				this.DeleteImage(component.Id);
			}
		}
		catch
		{
			this.unitOfWork.RollbackTransaction();
			throw;
		}
	}
	
	public IEnumerable<Component> Find(ISpecification<Component> specification)
	{
		return this.componentRepository.FindAll(specification, true);
	}
	
	/// <inheritdoc />
	public void Delete(IEnumerable<Component> components)
	{
		foreach (Component c in components)
		{
			this.ValidateId(c.Id);
		}

		try
		{
			this.unitOfWork.BeginTransaction();
			this.componentRepository.DeleteRange(components);
			if (components.Any())
			{
				// Only the first component's site is looked up and updated; an empty collection
				// leaves every site untouched.
				Site? site = siteRepository.Find(components.First().SiteId);
				if (site != null)
				{
					site.RemoveComponent(components);
					siteRepository.Insert(site);
				}
			}

			this.unitOfWork.CommitTransaction();
			// As in the single Delete, images go only after the commit succeeds.
			foreach (Component component in components)
			{
				this.DeleteImage(component.Id);
			}
		}
		catch
		{
			this.unitOfWork.RollbackTransaction();
			throw;
		}
	}
	
	/// <summary>
	/// Only null is rejected, with ArgumentNullException for id; zero and negative ids pass.
	/// </summary>
	private void ValidateId(int? id)
	{
		if (id is null)
		{
			throw new ArgumentNullException(nameof(id));
		}
	}
	
	private void AddImage(Site site, Component component, string? mimeType, byte[]? imageData)
	{
		if (imageData != null)
		{
			// For project 3, site 7 and component 12 the path is
			// project/3/site/7/component/12/image; mimeType is used as given.
			FileStorageObject fileContainer = FileStorageObject.Create($"project/{site.ProjectId}/site/{site.Id}/component/{component.Id}/image", imageData, mimeType!);
			component.SetImage(fileContainer);
			this.fileRepository.Upload(fileContainer);
		}
	}

	private void DeleteImage(int componentId)
	{
		// For component 12 this removes every file the storage service finds under
		// component/12/image.
		this.fileStorageService.Delete($"component/{componentId}/image");
	}
	
	private void SetDefaultImage(Component? component)
	{
		string? mimeType = null;
		string? filePath = null;
		try
		{
			// Get default image.
			filePath = Path.Combine("images", component!.ComponentType.ToString().ToLower() + ".png");

			FileExtensionContentTypeProvider fileExtensionContentTypeProvider = new FileExtensionContentTypeProvider();
			// A missing host.ContentRootPath setting becomes an empty string, leaving the path
			// relative; an extension with no known mapping leaves mimeType null.
			fileExtensionContentTypeProvider.TryGetContentType(Path.Combine(this.configuration["host.ContentRootPath"] ?? string.Empty, filePath), out mimeType);
		}
		catch
		{
			// no image was set.
		}

		// If anything above throws, filePath and mimeType keep whatever they held, possibly null,
		// and the default image is still set with them.
		component!.SetDefaultImage(filePath, mimeType);
	}
}
