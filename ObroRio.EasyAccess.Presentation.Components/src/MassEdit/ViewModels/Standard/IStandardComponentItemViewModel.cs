/*
 * Row contract that holds a single flag, the cylinder code list on medium.
 */
namespace ObroRio.EasyAccess.Presentation.Components.MassEdit.ViewModels.Standard
{
    public interface IStandardComponentItemViewModel
    {
        bool CylinderCodeListOnMedium { get; set; }
    }
}
