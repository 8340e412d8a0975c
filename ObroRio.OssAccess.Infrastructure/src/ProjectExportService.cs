using System.Data.Common;
using Autofac;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Extensions.Localization;
using ObroRio.Common.Persistence.Storage;
using ObroRio.OssAccess.Domain.Core;
using ObroRio.OssAccess.Domain.Core.Entities.Components;
using ObroRio.OssAccess.Domain.Core.Entities.FileStorage;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.Domain.Core.Entities.Settings;
using ObroRio.OssAccess.Domain.Core.Entities.Sites;
using ObroRio.OssAccess.Domain.Core.ValueObjects;
using ObroRio.OssAccess.Infrastructure.Adapters;
using ObroRio.OssAccess.Infrastructure.LiteDb;
using ObroRio.OssAccess.Localization.Strings;

namespace ObroRio.OssAccess.Infrastructure;

/// <inheritdoc cref="IProjectExportService" />
public class ProjectExportService : IProjectExportService, IDisposable
{
	private const string DataBaseName = "database.db";
	private readonly ILifetimeScope localScope;
	private readonly IStringLocalizer<CommonStrings> localizer;
	private readonly ISystemFilePaths systemFilePaths;
	private readonly ISettingsService settingService;
	private readonly ILiteDbContext liteDbContext;
	private readonly IProjectService projectService;
	private readonly ISiteService siteService;
	private readonly IComponentService componentService;
	private readonly IFileStorageService fileService;
	private bool disposed;

	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="lifetimeScope">Autofac scope</param>
	/// <param name="localizer">String localizer for UI text (errors will be shown to the user)</param>
	/// <param name="systemFilePaths">File paths</param>
	/// <param name="settingService">Service for app settings</param>
	public ProjectExportService(
		ILifetimeScope lifetimeScope,
		IStringLocalizer<CommonStrings> localizer,
		ISystemFilePaths systemFilePaths,
		ISettingsService settingService)
	{
		this.localizer = localizer;
		this.systemFilePaths = systemFilePaths;
		this.settingService = settingService;

		localScope = lifetimeScope.BeginLifetimeScope();
		liteDbContext = localScope.Resolve<ILiteDbContext>();
		projectService = localScope.Resolve<IProjectService>();
		siteService = localScope.Resolve<ISiteService>();
		componentService = localScope.Resolve<IComponentService>();
		fileService = localScope.Resolve<IFileStorageService>();

		if (!Directory.Exists(TempDirectoryPath))
		{
			Directory.CreateDirectory(TempDirectoryPath);
		}
	}

	#region Interface implementations

	/// <inheritdoc />
	public async Task<Project> ImportProjectData(FileInfo backupFile)
	{
		if (File.Exists(TempDataBasePath))
		{
			File.Delete(TempDataBasePath);
		}

		using (ZipService zipFile = new(backupFile.OpenRead(), true))
		{
			// Copy the database to a temporary file
			await zipFile.ReadEntryAsync(TempDataBasePath, ProjectExportService.DataBaseName);
		}

		// Import the project from the database copy. The real path is read first, because the
		// settings would otherwise be read from a copy that may not be readable.
		string dataBasePath = DataBasePath;
		SetDataBasePath(TempDataBasePath);
		Project? project;
		try
		{
			project = projectService.GetAll(true).FirstOrDefault();
		}
		finally
		{
			SetDataBasePath(dataBasePath);
		}
		if (project == null)
		{
			throw new ServiceException(this.localizer["ImportError"]);
		}

		return project;
	}

	/// <inheritdoc />
	public async Task ImportToProject(FileInfo backupFile, Project project)
	{
		Project importedProject = await this.ImportProjectData(backupFile);

		// Import the database
		this.SetDataBasePath(DataBasePath);
		using ZipService zipFile = new(backupFile.OpenRead(), true);

		this.CleanProject(ref project);

		if (project.Image == null)
		{
			this.projectService.Update(project, importedProject.Image?.ContentType,
				await GetFromZipIfExistingAsync(zipFile, importedProject.Image?.ImagePath));
		}

		foreach (Site site in importedProject.Sites)
		{
			Site newSite = site.CopyCreate();
			this.siteService.Add(project.Id, newSite, site.Image?.ContentType,
				await GetFromZipIfExistingAsync(zipFile, site.Image?.ImagePath));

			// Add linked components
			foreach (Component component in site.Components)
			{
				Component? newComponent = component.CopyCreate();
				if (newComponent == null)
				{
					continue;
				}

				if (newComponent.Image?.ImageSource == ImageSource.Database)
				{
					componentService.Add(newSite.Id, newComponent, newComponent.Image?.ContentType,
						await GetFromZipIfExistingAsync(zipFile, component.Image?.ImagePath));
				}
				else
				{
					componentService.Add(newSite.Id, newComponent);
				}
			}
		}
	}

	/// <inheritdoc />
	public async Task<FileInfo> Export(Project project)
	{
		FileInfo fileInfo = new(BackupFilePath);
		if (fileInfo.Exists)
		{
			fileInfo.Delete();
		}

		string dataBasePath = this.DataBasePath;
		File.Copy(dataBasePath, TempDataBasePath, true);

		using ZipService zip = new(fileInfo.OpenWrite(), true);

		//Remove other projects from local file
		SetDataBasePath(TempDataBasePath);
		try
		{
			foreach (Project p in projectService.GetAll(true).Where(p => p.Id != project!.Id).ToList())
			{
				projectService.Delete(p.Id);
			}

			//Remove all global file storage files
			fileService.Delete("/");

			await zip.AddEntryAsync(TempDataBasePath, DataBaseName);
		}
		finally
		{
			// As in the import, the program goes back to its own database also after a failure.
			SetDataBasePath(dataBasePath);
		}
		await AddToZipIfExistingAsync(zip, project.Image?.ImagePath);

		foreach (Site site in project.Sites)
		{
			await AddToZipIfExistingAsync(zip, site.Image?.ImagePath);

			foreach (Component component in site.Components)
			{
				if (component.Image?.ImageSource != ImageSource.Database)
				{
					continue;
				}

				await AddToZipIfExistingAsync(zip, component.Image?.ImagePath);
			}
		}

		return fileInfo;
	}

	#endregion

	#region IDisposable implementation

	/// <inheritdoc />
	public void Dispose()
	{
		this.Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Implementation according to official pattern
	/// </summary>
	/// <param name="disposing">Managed disposing</param>
	protected virtual void Dispose(bool disposing)
	{
		if (this.disposed)
		{
			return;
		}

		if (disposing)
		{
			// Dispose managed resources
			this.localScope.Dispose();
			this.liteDbContext.Dispose();
		}

		this.disposed = true;
	}

	#endregion

	#region Private functions

	private string DataBasePath => this.settingService.Get().DatabaseLocation + Path.DirectorySeparatorChar + DataBaseName;

	private string TempDirectoryPath =>
		this.systemFilePaths.CacheDirectory + Path.DirectorySeparatorChar + "TemporaryFiles";

	private string TempDataBasePath => this.TempDirectoryPath + Path.DirectorySeparatorChar + DataBaseName;

	private string BackupFilePath => this.TempDirectoryPath + Path.DirectorySeparatorChar + "Backup.zip";

	/// <summary>
	/// Set the Filename of the connection string
	/// </summary>
	/// <param name="path">The file path</param>
	private void SetDataBasePath(string path)
	{
		DbConnectionStringBuilder connectionString = new() { ConnectionString = this.liteDbContext.ConnectionString };
		connectionString.Remove("Filename");
		connectionString.Add("Filename", path);
		this.liteDbContext.ConnectionString = connectionString.ConnectionString;
	}

	/// <summary>
	/// Add a file to the zip archive if it is existing
	/// </summary>
	/// <param name="zip">The zip file</param>
	/// <param name="path">The file path</param>
	private async Task AddToZipIfExistingAsync(ZipService zip, string? path)
	{
		if (path == null)
		{
			return;
		}

		FileStorageObject? storageObject = this.fileService.Get(path);
		if (storageObject != null)
		{
			await zip.AddEntryAsync(new MemoryStream(storageObject.Data), path);
		}
	}

	/// <summary>
	/// Return the file content if it is existing
	/// </summary>
	/// <param name="zip">The zip file</param>
	/// <param name="path">The file path</param>
	private async Task<byte[]?> GetFromZipIfExistingAsync(ZipService zip, string? path)
	{
		if (path == null)
		{
			return null;
		}

		await using MemoryStream stream = new();
		try
		{
			await zip.ReadEntryAsync(stream, path);
		}
		catch (FileNotFoundException)
		{
			return null;
		}

		return stream.ToArray();
	}

	/// <summary>
	/// Remove all sites from the project
	/// </summary>
	/// <param name="project">The project.</param>
	private void CleanProject(ref Project project)
	{
		siteService.Delete(project.Sites);
		project.Sites.Clear();
	}

	#endregion
}

/// <inheritdoc />
public class ZipService : IDisposable
{
	private readonly bool encrypt;

	private readonly Stream stream;
	private ZipFile? zipFile;
	private ZipOutputStream? zipOutputStream;
	private bool disposed;

	/// <summary>
	/// Create a new instance of ZipService
	/// </summary>
	/// <param name="fileStream">The FileStream.</param>
	/// <param name="encrypt">Set true to encrypt the file.</param>
	public ZipService(Stream fileStream, bool encrypt)
	{
		this.stream = fileStream;
		this.encrypt = encrypt;
	}

	/// <summary>
	/// Add a file to the zip.
	/// This is available for writing only.
	/// </summary>
	/// <param name="sourcePath">The path of the file which should get added.</param>
	/// <param name="entryName">The name of the zip entry.</param>
	/// <returns></returns>
	public async Task AddEntryAsync(string sourcePath, string entryName)
	{
		FileInfo inputFile = new(sourcePath);
		await using FileStream inputFileStream = inputFile.OpenRead();
		await this.AddEntryAsync(inputFileStream, entryName);
	}

	/// <summary>
	/// Add a file to the zip.
	/// This is available for writing only.
	/// </summary>
	/// <param name="sourceStream">The stream to be copied into the zip</param>
	/// <param name="entryName">The name of the zip entry.</param>
	/// <returns></returns>
	public async Task AddEntryAsync(Stream sourceStream, string entryName)
	{
		if (this.zipOutputStream == null)
		{
			this.zipOutputStream = new ZipOutputStream(this.stream);

			if (this.encrypt)
			{
				this.zipOutputStream.Password = GetKey();
			}
		}

		ZipEntry entry = new(entryName);
		await this.zipOutputStream.PutNextEntryAsync(entry);
		await sourceStream.CopyToAsync(this.zipOutputStream);
	}

	/// <summary>
	/// Read a file entry from the zip and save it to a file
	/// This is available for reading only.
	/// </summary>
	/// <param name="destinationPath">The path to where the file should be saved.</param>
	/// <param name="entryName">The name of the zip entry.</param>
	/// <returns></returns>
	public async Task ReadEntryAsync(string destinationPath, string entryName)
	{
		FileInfo outputFile = new(destinationPath);
		if (!outputFile.Exists)
		{
			outputFile.Create().Close();
		}

		await using FileStream stream = outputFile.OpenWrite();
		await this.ReadEntryAsync(stream, entryName);
	}

	/// <summary>
	/// Read a file entry from the zip and return its content
	/// This is available for reading only.
	/// </summary>
	/// <param name="destinationStream">The content of the file entry.</param>
	/// <param name="entryName">The name of the zip entry.</param>
	/// <returns></returns>
	public async Task ReadEntryAsync(Stream destinationStream, string entryName)
	{
		if (this.zipFile == null)
		{
			this.zipFile = new ZipFile(this.stream);
			if (this.encrypt)
			{
				this.zipFile.Password = GetKey();
			}
		}

		ZipEntry? zipEntry = this.zipFile.GetEntry(entryName) ??
		                     throw new FileNotFoundException("Zip entry not found.", entryName);
		await using Stream sourceFile = this.zipFile.GetInputStream(zipEntry);

		await sourceFile.CopyToAsync(destinationStream);
	}

	public void Dispose()
	{
		this.Dispose(true);
		GC.SuppressFinalize(this);
	}

	protected virtual void Dispose(bool disposing)
	{
		if (this.disposed)
		{
			return;
		}

		if (disposing)
		{
			// Dispose managed resources
			// to avoid errors with an early explicit disposed FileStream here, just ignore ObjectDisposedExceptions from the SharpZip objects
			try
			{
				this.zipOutputStream?.Dispose();
			}
			catch (ObjectDisposedException)
			{
				// ignore
			}

			try
			{
				this.zipFile?.Close();
			}
			catch (ObjectDisposedException)
			{
				// ignore
			}

			try
			{
				this.stream.Dispose();
			}
			catch (ObjectDisposedException)
			{
				// ignore
			}
		}

		this.disposed = true;
	}

	/// <summary>
	/// Fetch the encryption key from somewhere
	/// </summary>
	/// <returns></returns>
	private string GetKey()
	{
		using Stream stream = System.Reflection.Assembly.GetCallingAssembly()
				                      .GetManifestResourceStream("ObroRio.OssAccess.Infrastructure.key.data") ??
		                      throw new Exception("Missing key.");
		byte[] buffer = new byte[stream.Length];
		stream.Read(buffer, 0, buffer.Length);
		return "dr6" + Convert.ToBase64String(buffer)[3..];
	}
}
