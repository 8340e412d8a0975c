/*
 * Manufacturer details attached to a door, one class per format version; the two differ only in
 * the element names used for the serial and battery state.
 */
using System.Xml.Serialization;

namespace ObroRio.OssAccess.ImportExport.HostSystem.Models;

public class ManufacturerDataV1 : IManufacturerData
{
    public int ManufacturerId { get; set; }
    /// <summary>
    /// With IsNullable false, a null name writes no element at all instead of an element marked
    /// nil.
    /// </summary>
    [XmlElement(IsNullable = false)]
    public string? ManufacturerName { get; set; }
    public string? ManufacturerProductName { get; set; }
    public string? ManufacturerProductData { get; set; }
    [XmlElement("serial")]
    public string? Serial { get; set; }
    [XmlElement("batteryState")]
    public string? BatteryState { get; set; }
}

public class ManufacturerDataV2 : IManufacturerData
{
    public int ManufacturerId { get; set; }
    [XmlElement(IsNullable = false)]
    public string? ManufacturerName { get; set; }
    public string? ManufacturerProductName { get; set; }
    public string? ManufacturerProductData { get; set; }
    public string? Serial { get; set; }
    public string? BatteryState { get; set; }
}
