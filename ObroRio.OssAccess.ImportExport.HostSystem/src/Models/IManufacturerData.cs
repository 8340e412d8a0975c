/*
 * Declares the data each IDoor exposes through its ManufacturerData property, one int and
 * otherwise settable strings.
 */
namespace ObroRio.OssAccess.ImportExport.HostSystem.Models;

public interface IManufacturerData
{
    int ManufacturerId { get; set; }

    string ManufacturerName { get; set; }

    string ManufacturerProductName { get; set; }

    string ManufacturerProductData { get; set; }

    string Serial { get; set; }

    string BatteryState { get; set; }
}
