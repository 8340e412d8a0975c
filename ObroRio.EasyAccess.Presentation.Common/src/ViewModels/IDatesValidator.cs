namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    /// <summary>Validator used only for validation of view-model with date range.</summary>
    public interface IDatesValidator
    {
        /// <summary>Validates view-model and sets its messages.</summary>
        /// <param name="viewModel">View-model to validate.</param>
        void ValidateViewModel(IDatesValidatingViewModel viewModel);
    }
}
