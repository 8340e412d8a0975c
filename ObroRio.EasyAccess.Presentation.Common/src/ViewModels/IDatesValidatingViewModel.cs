using System;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    /// <summary>ViewModel for validation of dates.</summary>
    /// <remarks>Most validations are implemented using entities (or DTO's), however fluent-validations cannot validates DateTime fields.</remarks>
    public interface IDatesValidatingViewModel : IExtendedValidatingViewModel
    {
        /// <summary>Start of period validated by the viewmodel.</summary>
        DateTime? StartDate { get; }

        /// <summary>Flags whether the start of period should be used in validation process.</summary>
        bool? StartDateActive { get; }

        /// <summary>End of period validated by the viewmodel.</summary>
        DateTime? EndDate { get; }

        /// <summary>Flags whether the end of period should be used in validation process.</summary>
        bool? EndDateActive { get; }
    }
}
