/*
 * Extends the duplication contract with read-only details of the template cylinder: code, article
 * number, model, mounting type, type and software version.
 */
namespace ObroRio.EasyAccess.Presentation.Components.MassEdit.ViewModels.Common
{
    public interface IStandardAndFocusDuplicationViewModel : IDuplicateElectronicComponentViewModel
    {
        int CylinderCode { get; }

        string ArticleNumber { get; }

        string CylinderModel { get; }

        string CylinderMountingType { get; }

        string CylinderType { get; }

        string SoftwareVersion { get; }
    }
}
