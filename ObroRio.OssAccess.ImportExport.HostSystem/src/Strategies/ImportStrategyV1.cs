/*
 * Imports doors from the version 1 format: the constructor puts the version 1 validator first and
 * any extra validators after it, Validate tries them in that order, and Import reads add and
 * change entries from the Configuration element and passes them together, adds first, to
 * AddOrUpdate. This format has no remove entries and no signature check.
 */
using System.Xml.Linq;
using System.Xml.Serialization;
using ObroRio.OssAccess.Domain.Core.Entities.Components;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.Domain.Core.Entities.Sites;
using ObroRio.OssAccess.ImportExport.HostSystem.Extensions;
using ObroRio.OssAccess.ImportExport.HostSystem.Models;
using ObroRio.OssAccess.ImportExport.HostSystem.Validators;
using static ObroRio.OssAccess.ImportExport.HostSystem.Models.Constants;

namespace ObroRio.OssAccess.ImportExport.HostSystem.Strategies;

// This version is used by SO 1.1 and the initial dev version of 1.2 and is deprecated
internal class ImportStrategyV1 : ImportStrategyBase, IImportStrategy
{
    public ImportStrategyV1(
        Project project,
        ISiteService siteService,
        IComponentService componentService,
        params IValidator[] validators
    )
        : base(project, siteService, componentService)
    {
        // Added first so the version 1 validator is tried before any extra ones; Validate stops at
        // the first validator that accepts the document.
        AddValidator(new ValidatorV1());
        foreach (var validator in validators)
        {
            AddValidator(validator);
        }
    }

    public void Import(XElement element)
    {
        var doorsAdd = element.FromXElement<List<DoorAdd<DoorV1>>>(new XmlRootAttribute("Configuration"), OssNs.ToString());
        var doorsChange = element.FromXElement<List<DoorChange<DoorV1>>>(new XmlRootAttribute("Configuration"), OssNs.ToString());

        IEnumerable<IDoor> updatedDoorsObjects = doorsAdd?.Select(a => a.Door) ?? [];
        updatedDoorsObjects = updatedDoorsObjects.Concat(doorsChange?.Select(a => a.Door) ?? []);

        AddOrUpdate(updatedDoorsObjects.ToList());
    }

    public void Validate(XDocument document)
    {
        document.Validate(GetValidators());
    }
}
