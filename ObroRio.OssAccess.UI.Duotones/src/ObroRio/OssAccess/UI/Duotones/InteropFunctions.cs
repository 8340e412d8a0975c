/*
 * Holds dotted JavaScript function paths under DtnsJs.interopFunctions, which serve as identifiers
 * for JS interop calls. Each value is matched character for character against the script's own
 * function names.
 */
namespace ObroRio.OssAccess.UI.Duotones;

public class InteropFunctions
{
    public static readonly string TriggerNotification  = "DtnsJs.interopFunctions.triggerNotificaiton";
    public static readonly string InitKebabMenu  = "DtnsJs.interopFunctions.initKebabMenu";
    public static readonly string InitCardsCarousel  = "DtnsJs.interopFunctions.initCardsCarousel";
    public static readonly string InitInputValidationLive  = "DtnsJs.interopFunctions.initInputValidationLive";
    public static readonly string InitTableEditHeight = "DtnsJs.interopFunctions.initTableEditHeight";
    public static readonly string InitTooltips = "DtnsJs.interopFunctions.initTooltips";
}
