namespace ObroRio.OssAccess.Peripherals.Presentation.ViewModels
{
    using System.Collections.Generic;
    using ObroRio.OssAccess.UI.Duotones.Atoms.DescriptionLists;

    /// <summary>
    /// A description list item for a label.
    /// </summary>
    /// <param name="Title">The title of the description list item.</param>
    /// <param name="PaddingZeros">The padding zeros want to display.</param>
    /// <param name="Value">The value of the description list item.</param>
    public record DescriptionListStampItem(string Title, string PaddingZeros, IEnumerable<DescriptionListStampItemValue> Value) : IDescriptionListItem<DescriptionListStampItemValue>;

    /// <summary>
    /// A value for a description list item for a label.
    /// </summary>
    /// <param name="Zone">The Zone.</param>
    /// <param name="RecordType">The record type.</param>
    /// <param name="StampLength">The printed barcode length.</param>
    /// <param name="DisplayValue">The display value.</param>
    /// <param name="OptionKey">The option key.</param>
    public record DescriptionListStampItemValue(string Zone, string RecordType, string StampLength, string DisplayValue = default!, string OptionKey = default!) : IDescriptionListItemValue;
}
