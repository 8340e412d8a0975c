/*
 * Immutable description-list value pairing display text with an optional option key.
 */
namespace ObroRio.OssAccess.Presentation.Common.ViewModels
{
    public record DescriptionListItemValue(string DisplayValue = default, string OptionKey = default) : ObroRio.OssAccess.UI.Duotones.Atoms.DescriptionLists.IDescriptionListItemValue;
}
