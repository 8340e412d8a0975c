/*
 * Shared helpers for export strategies that turn project components into door XML. Each instance
 * builds its own AutoMapper configuration from the mapping profiles in this assembly. A component
 * and its site's OSS id are mapped into a door model, which gets manufacturer data derived from
 * the component and is then serialized with ToXElement. GetDoorIds reads the door ids that a
 * request asks for.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using AutoMapper;
using ObroRio.OssAccess.Core.Extensions;
using ObroRio.OssAccess.Domain.Core.Entities.Components;
using ObroRio.OssAccess.Domain.Models;
using ObroRio.OssAccess.ImportExport.HostSystem.Extensions;
using ObroRio.OssAccess.ImportExport.HostSystem.Models;

namespace ObroRio.OssAccess.ImportExport.HostSystem.Strategies;

internal abstract class ExportStrategyBase : StrategyBase
{
    protected ExportStrategyBase()
    {
        // AddMaps scans the whole assembly for mapping profiles, and this runs on every
        // construction, so each strategy instance pays the configuration cost once.
        var configuration = new MapperConfiguration(cfg => cfg.AddMaps(typeof(ExportStrategyBase).Assembly));
        AutoMapper = configuration.CreateMapper();
    }

    protected IMapper AutoMapper { get; init; }

    /// <summary>
    /// Returns one entry per Door descendant, in document order. A missing id element or a
    /// non-numeric value becomes null instead of being dropped, so "12", "x" and an absent id give
    /// [12, null, null].
    /// </summary>
    protected IReadOnlyList<int?> GetDoorIds(XElement element, string idElementName)
    {
        var result =
            from doorsElements in element.Descendants(Constants.OssNs + "Door")
            let doorId = doorsElements.Element(Constants.OssNs + idElementName)?.Value
            select int.TryParse(doorId, out var id) ? id : (int?) null;

        return result.ToList();
    }

    protected IReadOnlyList<XElement> GenerateDoorResultElements<TDoorResult, TDoor, TManufacturerData>(IEnumerable<(int ossSiteId, Component component)> componentsSiteTuple)
        where TDoorResult : IDoorResult<TDoor>, new()
        where TDoor : IDoor, new()
        where TManufacturerData : IManufacturerData, new()
    {
        // ToList forces the mapping to run now, instead of when the returned list would otherwise
        // be enumerated.
        return componentsSiteTuple
            .Select(c =>
            {
                var door = AutoMapper.Map<TDoor>(c.component);
                door.OssSiteId = c.ossSiteId;
                door.ManufacturerData = CreateManufacturerData<TManufacturerData>(c);
                var doorResult = new TDoorResult();
                doorResult.Door = door;
                // The result's transfer time is the component's last change, not the time of the
                // export.
                doorResult.TransferTimestamp = c.component.LastChange;

                return doorResult.ToXElement();
            })
            .ToList();
    }

    /// <summary>
    /// Same mapping as the result list uses, but for a single door and without the result wrapper.
    /// </summary>
    protected XElement GenerateDoorElement<TDoor, TManufacturerData>((int ossSiteId, Component component) componentsSiteTuple)
        where TDoor : IDoor, new()
        where TManufacturerData : IManufacturerData, new()
    {
        var door = AutoMapper.Map<TDoor>(componentsSiteTuple.component);
        door.OssSiteId = componentsSiteTuple.ossSiteId;
        door.ManufacturerData = CreateManufacturerData<TManufacturerData>(componentsSiteTuple);

        return door.ToXElement();
    }

    protected TManufacturerData CreateManufacturerData<TManufacturerData>((int ossSiteId, Component component) componentsSiteTuple)
        where TManufacturerData : IManufacturerData, new()
    {
        // The versions that are set are joined with commas, so "1.2" and "3.4" become "1.2,3.4".
        // Missing (null, empty or blank) versions are skipped, and empty input becomes null.
        var componentData = new StringBuilder()
            .AppendJoin(',', new[] { componentsSiteTuple.component.FirmwareVersion, componentsSiteTuple.component.BootloaderVersion, componentsSiteTuple.component.LegicOsVersion }.Where(v => !string.IsNullOrWhiteSpace(v)))
            .ToString()
            .NullIfWhiteSpaceOrEmpty();

        // The product name is the first three characters of the firmware version, so "4.12.0"
        // gives "4.1". A null version, or one of three characters or fewer, is used as it stands.
        // The manufacturer id and name are fixed, and a null battery state stays null.
        return new TManufacturerData()
        {
            ManufacturerId = ApplicationInformation.OssManufacturerId,
            ManufacturerName = "Example Lock Systems Ltd",
            ManufacturerProductName = componentsSiteTuple.component.FirmwareVersion is { Length: > 3 } firmwareVersion ? firmwareVersion[..3] : componentsSiteTuple.component.FirmwareVersion,
            ManufacturerProductData = componentData,
            Serial = componentsSiteTuple.component.SerialNumber,
            BatteryState = componentsSiteTuple.component.BatteryState?.ToString()
        };
    }
}
