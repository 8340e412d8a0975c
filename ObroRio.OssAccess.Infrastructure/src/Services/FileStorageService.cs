/*
 * Reads a file from the file repository by id, and deletes every non-null file that the
 * repository's FindAll returns for an id.
 */
using ObroRio.OssAccess.Domain.Core;
using ObroRio.OssAccess.Domain.Core.Entities.FileStorage;

namespace ObroRio.OssAccess.Infrastructure.Services;

public class FileStorageService : IFileStorageService
{
	private readonly IFileRepository fileRepository;
	
	public FileStorageService(IFileRepository fileRepository)
	{
		this.fileRepository = fileRepository;
	}

	public FileStorageObject? Get(string id)
	{
		return this.fileRepository.Find(id);
	}

	public void Delete(string id)
	{
		foreach (FileStorageObject? file in this.fileRepository.FindAll(id))
		{
			if (file is not null)
			{
				this.fileRepository.Delete(file.Id);
			}
		}
	}
}
