/*
 * Reads the running program's file version metadata when the about page initializes, so the markup
 * can show it. The page renders inside the settings detail layout.
 */
using System.Diagnostics;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Localization.Strings;

namespace ObroRio.OssAccess.Presentation.Settings.Views;

[Layout(typeof(SettingsDetailView))]
[Route("/settings/about")]
public partial class SettingsAboutView
{
    public FileVersionInfo? VersionInfo { get; private set; }

    [Inject] private IStringLocalizer<CommonStrings> localizer { get; set; } = null!;

    protected override void OnInitialized()
    {
        // VersionInfo stays null if there is no entry assembly or no location, so the markup must
        // handle null.
        var exeLocation = System.Reflection.Assembly.GetEntryAssembly()?.Location;
        if (exeLocation != null)
            VersionInfo = FileVersionInfo.GetVersionInfo(exeLocation);

        base.OnInitialized();
    }
}
