using GalaSoft.MvvmLight;

namespace ObroRio.EasyAccess.Presentation.Common.ViewModels
{
    /// <summary>Interface of view-models which needs to provide access to their encapsulated DTO.</summary>
    /// <typeparam name="TDto">Type of encapsulated DTO.</typeparam>
    public interface IDtoViewModel<TDto> where TDto : class
    {
        /// <summary>Read-only ID of the encapsulated DTO.</summary>
        /// <remarks>Assume it is determined through defined (infra?) structure convention.</remarks>
        int Id { get; }

        /// <summary>Access to the encapsulated DTO.</summary>
        TDto Dto { get; }

        /// <summary>Deregisters all registered messages on <c>MessageHub</c>.</summary>
        void Cleanup();

        /// <summary>Sets new DTO data and recreates associated sub-viewmodels.</summary>
        /// <param name="newDto"> New DTO with data.</param>
        void SetDto(TDto newDto);
    }
}
