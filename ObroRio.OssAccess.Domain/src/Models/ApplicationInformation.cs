/*
 * Provides process-wide constants and a few mutable settings: image upload limits, language codes,
 * a stamp-to-name lookup and certificate naming.
 */
using System.Collections.Generic;

namespace ObroRio.OssAccess.Domain.Models;

public static class ApplicationInformation
{
	/// <summary>
	/// A static mutable flag shared across the whole process.
	/// </summary>
	public static bool FormHasPendingEdits { get; set; } = false;

	public static int OssManufacturerId => 26;

	/// <summary>
	/// Entries include the leading dot, so they compare against extensions in that form.
	/// </summary>
	public static string[] ImageExtensions { get; } = [".jpg", ".jpeg", ".webp", ".gif", ".png", ".apng", ".svg", ".bmp", ".ico"];

	public static int MaximalImageUploadSize_MB => 2;

	/// <summary>
	/// Derived from the megabyte limit: 2 × 1024 × 1024 = 2,097,152 bytes.
	/// </summary>
	public static int MaximalImageUploadSize_Byte => 1024 * 1024 * MaximalImageUploadSize_MB;

	public static string[] AvailableLanguageCodes { get; } = ["de", "fr", "en"];

	/// <summary>
	/// A subset of the application language codes, without "en".
	/// </summary>
	public static string[] AvailableWebsiteLanguageCodes { get; } = ["de", "fr"];

	public static Dictionary<string, string> ServiceStamps { get; } = new Dictionary<string, string>
	{
		{ "D32551550000000000000000", "Corvia OSS Service" },
		{"D32536AD16372A", "Corvia Vision" },
		{ "D325E3", "Corvia FocusPro" }
	};

	public static int LegicLaunchDataLength => 12;

	public static int NumberOfLegicLaunchData => 16;

	public static string SeaOssAccessStamp => "D32551000000000000000000";

	/// <summary>
	/// Subject name of the certificate whose private key decrypts the update files, looked up in
	/// the user's certificate store.
	/// </summary>
	public static string CertificateName { get; set; } = "ObroRio OssAccess";


}
