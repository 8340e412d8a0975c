/*
 * Extension methods that derive a project's status display from its Active flag and Mode. They
 * also use the peripheral controller's connection state and identity check and the peripheral
 * service's known stamps. One method picks an icon and the other builds an ordered list of status
 * keys. Both query the controller and service on every call, so the result reflects the current
 * peripheral state.
 */
using ObroRio.OssAccess.Domain.Communication;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.Presentation.Projects.ViewModels;
using ObroRio.OssAccess.UI.Duotones;

namespace ObroRio.OssAccess.Presentation.Projects.Extensions;

internal static class ProjectExtension
{
    public static string? GetProjectStatusIcon(this Project project, IPeripheralController peripheralController, IPeripheralService peripheralService)
    {
        // An inactive project gets no icon when the peripheral is disconnected or its stamp is
        // unknown. An inactive project that passes both checks falls through and is treated like
        // an active one.
        if (!project.Active)
        {
            if (peripheralController.IsInState(PeripheralState.Disconnected))
                return null;
            if (!peripheralService.HasStamp(project.Stamp))
                return null;
        }

        // In Legic mode, a disconnected peripheral or a missing stamp gives Check. A connected
        // peripheral with the stamp but a medium lacking the project identifier gives Stamp.
        // Otherwise the icon is JarvisActive.
        if (project.Mode == Domain.Core.Entities.Settings.MediumTechnology.Legic)
        {
            if (peripheralController.IsInState(PeripheralState.Disconnected) || !peripheralService.HasStamp(project.Stamp))
                return Icons.Check;
            else
                if (!peripheralController.MediumHasIdentety(project.GetIdentifier()))
                return Icons.Stamp;
            return Icons.JarvisActive;
        }
        else
        {
            // In other modes, connection and stamp are not consulted; only the identifier test
            // decides between Check and JarvisActive.
            if (!peripheralController.MediumHasIdentety(project.GetIdentifier()))
                return Icons.Check;
            return Icons.JarvisActive;
        }
    }

    /// <summary>
    /// Keys are added in a fixed order: activity, then connection, then, only when connected, stamp
    /// availability (Legic only) and identifier match. For example, an active connected Legic
    /// project with its stamp present but no matching medium gives ProjectActive, JarvisConnected,
    /// ProjectStampAvailable.
    /// </summary>
    public static List<string> GetProjectStatusDescription(this Project project, IPeripheralController peripheralController, IPeripheralService peripheralService)
    {
        var description = new List<string>();
        if (project.Active)
            description.Add("ProjectActive");
        else
            description.Add("ProjectInactive");
        if (peripheralController.IsInState(PeripheralState.Disconnected))
        {
            description.Add("JarvisNotConnected");
        }
        else
        {
            description.Add("JarvisConnected");

            if (project.Mode == Domain.Core.Entities.Settings.MediumTechnology.Legic)
            {
                if (peripheralService.HasStamp(project.Stamp))
                    description.Add("ProjectStampAvailable");
                else
                    description.Add("ProjectStampNotAvailable");

                if (peripheralController.MediumHasIdentety(project.GetIdentifier()))
                    description.Add("ProjectStampMatchesStartupMediumStamp");
            }
            else
            {
                // Non-Legic projects get no stamp availability entry, only the match key when the
                // identifier is present.
                if (peripheralController.MediumHasIdentety(project.GetIdentifier()))
                    description.Add("ProjectStampMatchesStartupMediumStamp");
            }
        }

        return description;
    }
}
