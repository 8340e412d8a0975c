namespace ObroRio.OssAccess.UI.Duotones.Molecules.QuantityList;

/// <summary>
/// One entry of a quantity list: an icon with "Quantity / Total".
/// </summary>
public interface IQuantityListItem
{
    string Icon { get; }

    int Quantity { get; }

    int Total { get; }
}
