namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    /// <summary>ViewModel for manual entity assignments in window like MediumAssignmentViewModel or AccessProfileAssignmentViewModel.</summary>
    /// <remarks>Used to force loading of the assignment data.</remarks>
    public interface IAssignmentViewModel
    {
        /// <summary>Loads data asynchronously needed for the initialization of the dialog including loading indication.</summary>
        void InitializeData();
    }
}
