/*
 * Holds a database connection string and several service URLs as plain settable properties,
 * without defaults.
 */
using System.Runtime.CompilerServices;

namespace ObroRio.OssAccess.Domain.Models;

public class AppSettings
{
	public string ConnectionString { get; set; }

	public string UpdateServerUri { get; set; }

	public string NewsUrl { get; set; }

	public string ReleaseNotesUrl { get; set; }

	public string SeaBaseUrl { get; set; }
}
