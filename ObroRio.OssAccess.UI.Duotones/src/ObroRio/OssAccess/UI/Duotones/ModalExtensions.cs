/*
 * Extension methods on Blazored's IModalService that open every dialog of this UI through the
 * shared Modal component, with UseCustomLayout set. Each method packs RenderFragments into
 * ModalParameters under keys Modal reads (ContentTemplate, ActionTemplate, ImageTemplate), plus
 * flags such as Class, CloseButton, CloseOnBackdrop and AnimateImage. Simple dialogs go through
 * the private Show<TContent>, deletions through ShowDelete<TContent>, and the progress dialogs
 * build their templates inline. Methods returning IModalReference hand back the open dialog
 * without waiting, while those returning Task<ModalResult> await the reference's Result and so
 * finish only when the dialog closes.
 */
using System.Windows.Input;
using Blazored.Modal;
using Blazored.Modal.Services;
using Microsoft.AspNetCore.Components;
using ObroRio.OssAccess.UI.Duotones.Atoms;
using ObroRio.OssAccess.UI.Duotones.Molecules.Modales;

namespace ObroRio.OssAccess.UI.Duotones;

public static class ModalExtensions
{
    /// <summary>
    /// Passes no primary name and only Cancel, with an animated image. Traced through Show, this
    /// gives an ActionTemplate with just Cancel, an Svg ImageTemplate, and AnimateImage true.
    /// </summary>
    public static IModalReference ShowComponentSearch(this IModalService modalService)
    {
        return Show<ComponentSearchContent>(modalService, null, "Cancel", Icons.SearchConnection, true);
    }

    /// <summary>
    /// Shows Retry and Cancel buttons with a static image, since animate keeps its default of
    /// false.
    /// </summary>
    public static IModalReference ShowComponentSearchError(this IModalService modalService)
    {
        return Show<ComponentSearchErrorContent>(modalService, "DialogActionRetry", "Cancel", Icons.ServiceCard);
    }

    public static IModalReference ShowMediumSearch(this IModalService modalService)
    {
        return Show<MediumSearchContent>(modalService, null, "Cancel", Icons.SearchConnection, true);
    }

    public static IModalReference ShowWrongMedium(this IModalService modalService)
    {
        return Show<WrongMediumContent>(modalService, "DialogActionRetry", "Cancel", Icons.ServiceCard);
    }

    /// <summary>
    /// The stamp reaches LegicLaunchSuccessContent as attribute Arg0 at sequence 0, and only a
    /// Close primary button is shown.
    /// </summary>
    public static IModalReference ShowLegicLaunchSuccess(this IModalService modalService, string stamp)
    {
        return Show<LegicLaunchSuccessContent>(modalService, "Close", image: Icons.JarvisSuccess, parameters: new KeyValuePair<string, object>("Arg0", stamp));
    }

    public static IModalReference ShowLegicLaunchError(this IModalService modalService)
    {
        return Show<LegicLaunchErrorContent>(modalService, "DialogActionRetry", "Cancel", Icons.JarvisError);
    }

    /// <summary>
    /// The ImageTemplate renders AutoAdvanceProgressContent instead of an Svg, so the dialog is
    /// built inline rather than through Show. With no ActionTemplate, ModalActions is not rendered.
    /// </summary>
    public static IModalReference ShowLegicLaunch(this IModalService modalService)
    {
        var parameters = new ModalParameters {
            { "ContentTemplate", (RenderFragment)(builder => {
                builder.OpenComponent<LegicLaunchContent>(0);
                builder.CloseComponent();
            }) },
            { "ImageTemplate", (RenderFragment)(builder => {
                builder.OpenComponent<AutoAdvanceProgressContent>(0);
                builder.CloseComponent();
            }) },
            { "Class", "content-centered" }
        };
        return modalService.Show<Modal>(string.Empty, parameters, new ModalOptions { UseCustomLayout = true });
    }

    /// <summary>
    /// The parameters already carry a ContentTemplate, so ShowClosable does not render its
    /// UpdateContent type argument. The dialog body is UpdateConfirmationContent, given the four
    /// strings.
    /// </summary>
    public static Task<ModalResult> ShowUpdateConfirmation(this IModalService modalService, string title, string description, string announcement, string announcementDescription)
    {
        var parameters = new ModalParameters {
            { "ContentTemplate", (RenderFragment)(builder => {
                builder.OpenComponent<UpdateConfirmationContent>(0);
                builder.AddAttribute(1, "Title", title);
                builder.AddAttribute(2, "Description", description);
                builder.AddAttribute(3, "AnnouncementTitle", announcement);
                builder.AddAttribute(4, "AnnouncementDescription", announcementDescription);
                builder.CloseComponent();
            }) }
        };

        return modalService.ShowClosable<UpdateContent>("padding-lg icon", parameters);
    }

    /// <summary>
    /// Has the same shape as ShowLegicLaunch, but UpdateProgressContent fills the image slot. The
    /// caller gets the reference back without waiting for the dialog to close.
    /// </summary>
    public static IModalReference ShowUpdateProgress(this IModalService modalService)
    {
        var parameters = new ModalParameters {
            { "ContentTemplate", (RenderFragment)(builder => {
                builder.OpenComponent<UpdateContent>(0);
                builder.CloseComponent();
            }) },
            { "ImageTemplate", (RenderFragment)(builder => {
                builder.OpenComponent<UpdateProgressContent>(0);
                builder.CloseComponent();
            }) },
            { "Class", "content-centered" }
        };
        return modalService.Show<Modal>(string.Empty, parameters, new ModalOptions { UseCustomLayout = true });
    }

    public static IModalReference ShowApplicationUpdateProgress(this IModalService modalService)
    {
        var parameters = new ModalParameters {
            { "ContentTemplate", (RenderFragment)(builder => {
                builder.OpenComponent<UpdateApplicationContent>(0);
                builder.CloseComponent();
            }) },
            { "ImageTemplate", (RenderFragment)(builder => {
                builder.OpenComponent<AutoAdvanceProgressContent>(0);
                builder.CloseComponent();
            }) },
            { "Class", "content-centered" }
        };
        return modalService.Show<Modal>(string.Empty, parameters, new ModalOptions { UseCustomLayout = true });
    }

    /// <summary>
    /// When retry is not allowed the primary name is null, but Cancel still makes Show add the
    /// ActionTemplate, so the dialog shows Cancel alone.
    /// </summary>
    public static IModalReference ShowUpdateError(this IModalService modalService, bool canRetry)
    {
        return Show<UpdateErrorContent>(modalService, canRetry ? "DialogActionRetry" : null, "Cancel", Icons.JarvisError);
    }

    /// <summary>
    /// The project id becomes the ValidationText given to both the content component and
    /// DeleteModalActions.
    /// </summary>
    public static Task<ModalResult> ShowProjectDelete(this IModalService modalService, string projectId)
    {
        return ShowDelete<ProjectDeleteContent>(modalService, projectId);
    }

    /// <summary>
    /// HideCloseButton hides Blazored's own close button, while the CloseButton parameter asks
    /// Modal for its own. Both commands may be null and are passed through unchanged.
    /// </summary>
    public static IModalReference ShowBackupRecovery(this IModalService modalService, ICommand? backupCommand, ICommand? recoveryCommand)
    {
        var parameters = new ModalParameters {
            { "ContentTemplate", (RenderFragment)(builder => {
                builder.OpenComponent<BackupRecoveryContent>(0);
                builder.AddAttribute(1, "BackupCommand", backupCommand);
                builder.AddAttribute(2, "RecoveryCommand", recoveryCommand);
                builder.CloseComponent();
            }) },
                { "CloseButton", true },
            { "Class", "padding-lg icon" }
        };
        return modalService.Show<Modal>(string.Empty, parameters, new ModalOptions { UseCustomLayout = true, HideCloseButton = true });
    }

    public static Task<ModalResult> ShowSiteDelete(this IModalService modalService, string siteId)
    {
        return ShowDelete<SiteDeleteContent>(modalService, siteId);
    }

    public static Task<ModalResult> ShowComponentDeleteAsync(this IModalService modalService, string componentId)
    {
        return ShowDelete<ComponentDeleteContent>(modalService, componentId);
    }

    public static Task<ModalResult> ShowComponentNeutralizeAsync(this IModalService modalService, string componentId)
    {
        return ShowDelete<ComponentNeutralizeContent>(modalService, componentId);
    }

    /// <summary>
    /// The description is forwarded only when it is given. A null keeps ShowDelete's default, which
    /// is also null.
    /// </summary>
    public static Task<ModalResult> ShowDoorGroupDelete(this IModalService modalService, string doorGroupId, string? description = null)
    {
        return description == null
            ? ShowDelete<DoorGroupDeleteContent>(modalService, doorGroupId)
            : ShowDelete<DoorGroupDeleteContent>(modalService, doorGroupId, description);
    }

    /// <summary>
    /// Hands the stamps to the content as the Stamps attribute. It awaits the result only when Show
    /// returned a reference, and yields null otherwise.
    /// </summary>
    public static async Task<ModalResult?> ShowLegicLaunchDataSelection(this IModalService modalService, IReadOnlyList<string> stamps)
    {
        var content = Show<LegicLaunchDataSelectionContent>(modalService, "Select", "Cancel", parameters: new KeyValuePair<string, object>("Stamps", stamps));
        return content == null ? null : await content.Result;
    }

    /// <summary>
    /// primaryName defaults to Proceed, while the secondary name and the Type given to ModalActions
    /// stay null unless set. The task completes only when the dialog closes.
    /// </summary>
    public static async Task<ModalResult> ShowConfirmation(this IModalService modalService, string title, string message, string? primaryName = "Proceed", string? secondaryName = null, string? type = null)
    {
        var modalParameters = new ModalParameters {
            { "ContentTemplate", (RenderFragment)(builder => {
                builder.OpenComponent<ConfirmContent>(0);
                builder.AddAttribute(0x001, "Title", title);
                builder.AddAttribute(0x002, "Message", message);
                builder.CloseComponent();
            }) },
            { "ActionTemplate", (RenderFragment)(builder => {
                builder.OpenComponent<ModalActions>(0);
                builder.AddAttribute(0x001, "PrimaryName", primaryName);
                builder.AddAttribute(0x002, "SecondaryName", secondaryName);
                builder.AddAttribute(0x003, "Type", type);
                builder.CloseComponent();
            }) },
                { "CloseButton", true },
            { "Class", "content-centered" },
        };

        var options = new ModalOptions { UseCustomLayout = true };
        return await modalService.Show<Modal>(string.Empty, modalParameters, options).Result;
    }

    /// <summary>
    /// Unlike ShowConfirmation, a click on the backdrop closes this dialog, and it always offers a
    /// single Ok button.
    /// </summary>
    public static async Task<ModalResult> ShowMessage(this IModalService modalService, string title, string text)
    {
        var modalParameters = new ModalParameters {
            { "ContentTemplate", (RenderFragment)(builder => {
                builder.OpenComponent<MessageContent>(0);
                builder.AddAttribute(0x001, "Title", title);
                builder.AddAttribute(0x002, "Message", text);
                builder.CloseComponent();
            }) },
            { "ActionTemplate", (RenderFragment)(builder => {
                builder.OpenComponent<ModalActions>(0);
                builder.AddAttribute(0x001, "PrimaryName", "Ok");
                builder.CloseComponent();
            }) },
            { "CloseOnBackdrop", true },
                { "CloseButton", true },
            { "Class", "content-centered" },
        };

        var options = new ModalOptions { UseCustomLayout = true };
        return await modalService.Show<Modal>(string.Empty, modalParameters, options).Result;
    }

    /// <summary>
    /// Copies the caller's parameters first, then adds Class unless cssClasses is null. It renders
    /// TContent itself as ContentTemplate only when contentParameters is null; otherwise the caller
    /// must supply ContentTemplate. A backdrop click never closes it, and a close button is always
    /// requested.
    /// </summary>
    public static async Task<ModalResult> ShowClosable<TContent>(this IModalService modalService, string? cssClasses = "no-pad centered-dialog", ModalParameters? contentParameters = null) where TContent : IComponent
    {
        var parameters = new ModalParameters();

        // The cast lets a null contentParameters fall back to an empty array, so the loop runs
        // zero times.
        foreach (var kvp in (IEnumerable<KeyValuePair<string, object>>?)contentParameters ?? Array.Empty<KeyValuePair<string, object>>()) {
            parameters.Add(kvp.Key, kvp.Value);
        }

        if (cssClasses != null)
            parameters.Add("Class", cssClasses);

        if (contentParameters == null)
            parameters.Add("ContentTemplate", (RenderFragment)(builder => {
                builder.OpenComponent<TContent>(0);
                builder.CloseComponent();
            }));

        parameters.Add("CloseOnBackdrop", false);
        parameters.Add("CloseButton", true);

        var options = new ModalOptions { UseCustomLayout = true };
        return await modalService.Show<Modal>(string.Empty, parameters, options).Result;
    }

    /// <summary>
    /// Shared by every delete-style dialog. The IDeleteContent constraint limits TContent to
    /// content types implementing that interface, and each receives ValidationText and Description
    /// the same way.
    /// </summary>
    private static async Task<ModalResult> ShowDelete<TContent>(IModalService modalService, string validationText, string? description = null) where TContent : IComponent, IDeleteContent
    {
        var modalParameters = new ModalParameters {
            { "ContentTemplate", (RenderFragment)(builder => {
                builder.OpenComponent<TContent>(0);
                builder.AddAttribute(0x001, "ValidationText", validationText);
                builder.AddAttribute(0x002, "Description", description);
                builder.CloseComponent();
            }) },
            { "ActionTemplate", (RenderFragment)(builder => {
                builder.OpenComponent<DeleteModalActions>(0);
                builder.AddAttribute(0x001, "ValidationText", validationText);
                builder.CloseComponent();
            }) },
                { "CloseButton", true }
        };

        var options = new ModalOptions { UseCustomLayout = true };
        return await modalService.Show<Modal>(string.Empty, modalParameters, options).Result;
    }

    /// <summary>
    /// The core builder for the simple dialogs. Extra pairs become attributes on TContent whose
    /// sequence numbers are their array positions; for example, ShowLegicLaunchSuccess passes one
    /// pair, added as Arg0 at index 0.
    /// </summary>
    private static IModalReference Show<TContent>(IModalService modalService, string? primaryName = null, string? secondaryName = null, string? image = null, bool animate = false, params KeyValuePair<string, object>[] parameters) where TContent : IComponent
    {
        var modalParameters = new ModalParameters {
            { "ContentTemplate", (RenderFragment)(builder => {
                builder.OpenComponent<TContent>(0);
                foreach (var (item, index) in parameters.Select((item, index) => (item, index))) {
                    builder.AddAttribute(index, item.Key, item.Value);
                }

                builder.CloseComponent();
            }) },
        };

        // ModalActions is rendered when at least one button name is set. With both names null, the
        // dialog has no action area.
        if (primaryName != null || secondaryName != null) {
            modalParameters.Add("ActionTemplate", (RenderFragment)(builder => {
                builder.OpenComponent<ModalActions>(0);
                builder.AddAttribute(0x001, nameof(ModalActions.PrimaryName), primaryName);
                builder.AddAttribute(0x002, nameof(ModalActions.SecondaryName), secondaryName);
                builder.CloseComponent();
            }));
        }

        // The image name goes to Svg with Type set to image. Without an image, no ImageTemplate is
        // added.
        if (image != null) {
            modalParameters.Add("ImageTemplate", (RenderFragment)(builder => {
                builder.OpenComponent<Svg>(0);
                builder.AddAttribute(1, "Name", image);
                builder.AddAttribute(1, "Type", "image");
                builder.CloseComponent();
            }));
        }

        // Class and AnimateImage are set on every dialog from this helper, so AnimateImage is
        // false unless the caller asks for animation.
        modalParameters.Add("Class", "content-centered");
        modalParameters.Add("AnimateImage", animate);

        var options = new ModalOptions { UseCustomLayout = true };
        // Returns the reference without awaiting Result, so the caller chooses whether to wait for
        // the close.
        return modalService.Show<Modal>(string.Empty, modalParameters, options);
    }
}
