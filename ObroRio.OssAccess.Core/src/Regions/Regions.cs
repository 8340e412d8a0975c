/*
 * Collects region names as string constants, to pass where IRegionManager methods take a region
 * name.
 */
namespace ObroRio.OssAccess.Core.Regions;

/// <summary>
/// Region definitions for the application.
/// </summary>
public static class Regions
{
    /// <summary>
    /// Regions for search commands; the dashboard has its own component-search key.
    /// </summary>
    public const string MediumSearchCommand = "mediumSearchCommand";
    public const string ComponentSearchCommand = "componentSearchCommand";
    public const string ComponentSearchCommandDashboard = "componentSearchCommandDashboard";

    /// <summary>
    /// Shell areas: recent projects, settings, status bar, logo bar and search bar.
    /// </summary>
    public const string RecentProjects = "recentProjects";
    public const string SettingsView = "settingsView";
    public const string StatusBar = "statusBar";
    public const string LogoBar = "logoBar";
    public const string SearchBar = "searchBar";

    /// <summary>
    /// Views for peripheral status, news, updates and backup/recovery; const values are compiled
    /// into callers, so rebuild them after a change.
    /// </summary>
    public const string PeripheralStatusView = "peripheralStatusView";
    public const string NewsView = "newsView";
    public const string UpdatesView = "updatesView";
    public const string BackupRecoveryView = "backupRecoveryView";
}
