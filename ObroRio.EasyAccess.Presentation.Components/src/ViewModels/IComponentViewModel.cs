/*
 * Read-only summary fields of a component view model: count, article number, status, two
 * descriptions and a note, on top of extended validation.
 */
namespace ObroRio.EasyAccess.Presentation.Components.ViewModels
{
    using ObroRio.EasyAccess.Presentation.Common.ViewModels;

    public interface IComponentViewModel : IExtendedValidatingViewModel
    {
        int Count { get; }

        string ArticleNumber { get; }

        string Status { get; }

        string Description1 { get; }

        string Description2 { get; }

        string Note { get; }
    }
}
