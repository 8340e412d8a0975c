/*
 * Reads and writes host system XML files for a project, picking a versioned strategy from the
 * file's Version element or from a version string the caller gives. Imports and result exports
 * load the stream and reject a document with no root. They then wrap the matching strategy in a
 * private Importer or Exporter, which validates around the work. Full and event exports build
 * their document from the project alone. Each output is saved unformatted to the given stream.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Autofac;
using Microsoft.Extensions.Localization;
using ObroRio.OssAccess.Domain.Core;
using ObroRio.OssAccess.Domain.Core.Entities.Components;
using ObroRio.OssAccess.Domain.Core.Entities.Projects;
using ObroRio.OssAccess.Domain.Core.Entities.Sites;
using ObroRio.OssAccess.ImportExport.HostSystem.Strategies;
using ObroRio.OssAccess.ImportExport.HostSystem.Validators;
using ObroRio.OssAccess.Infrastructure.Services;
using ObroRio.OssAccess.Localization.Strings;

namespace ObroRio.OssAccess.ImportExport.HostSystem;

internal class HostSystemManager(
    IProjectService projectService,
    ISiteService siteService,
    IComponentService componentService,
    IStringLocalizer<CommonStrings> localizer)
    : IHostSystemManager
{
    private static readonly XNamespace NS = "http://oss-so.com";

    /// <summary>
    /// Runs a strategy with validation on both sides. The input is checked before anything is
    /// generated, so a bad request fails early, and each produced document is checked before it is
    /// returned.
    /// </summary>
    private class Exporter(IExportStrategy exportStrategy)
    {
        public XDocument GenerateResultExport(XDocument input)
        {
            exportStrategy.Validate(input);

            // Root is known to be non-null here, because ExportResultAsync throws on a document
            // with no root before it builds the exporter.
            var result = exportStrategy.GenerateResultsExportDocument(input.Root!);

            exportStrategy.Validate(result);

            return result;
        }

        public XDocument GenerateFullExport()
        {
            var document = exportStrategy.GenerateFullExportDocument();

            exportStrategy.Validate(document);

            return document;
        }

        public XDocument GenerateEventsExport()
        {
            var document = exportStrategy.GenerateEventsExportDocument();

            exportStrategy.Validate(document);

            return document;
        }
    }

    /// <summary>
    /// Validates the whole document, then hands only the root element to the strategy. A document
    /// with no root is ignored silently, but ImportAsync has already thrown in that case.
    /// </summary>
    private class Importer(IImportStrategy importStrategy)
    {
        public void Import(XDocument input)
        {
            if (input.Root == null)
            {
                return;
            }

            importStrategy.Validate(input);

            importStrategy.Import(input.Root);
        }
    }

    public async Task ExportResultAsync(Project project, Stream inputStream, Stream outputStream)
    {
        var document = await LoadDocument(inputStream);

        if (document.Root == null)
        {
            throw new InvalidOperationException("Document root is null");
        }

        var versionElement = document.Root.Element(NS + "Version");

        // A missing Version element gives a null value, which falls to the default arm. So an
        // absent version and an unknown version both throw the localized error. Only the 1.0
        // result export adds the extra validator; the 1.0 full export below does not.
        var exporter = versionElement?.Value switch
        {
            "Version 1.0" => new Exporter(new ExportStrategyV1(project, CreateValidator())),
            "Version 2.0" => new Exporter(new ExportStrategyV2(project)),
            _ => throw new Exception(localizer["InvalidHostSystemFileVersion"].Value)
        };

        await SaveDocument(exporter.GenerateResultExport(document), outputStream);
    }

    public async Task ExportFullAsync(Project project, Stream outputStream, string version)
    {
        var exporter = version switch
        {
            "Version 1.0" => new Exporter(new ExportStrategyV1(project)),
            "Version 2.0" => new Exporter(new ExportStrategyV2(project)),
            _ => throw new Exception(localizer["InvalidHostSystemFileVersion"].Value)
        };

        await SaveDocument(exporter.GenerateFullExport(), outputStream);
    }

    public async Task ExportEventsAsync(int projectId, Stream outputStream)
    {
        // Always uses the version 2 strategy, because the version 1 strategy throws
        // NotSupportedException for events.
        var document = new Exporter(new ExportStrategyV2(projectService.Get(projectId)))
            .GenerateEventsExport();
        await SaveDocument(document, outputStream);
    }

    public async Task ImportAsync(Stream configFileStream, int projectId)
    {
        var document = await LoadDocument(configFileStream);

        if (document.Root == null)
        {
            throw new InvalidOperationException("Document root is null");
        }

        var versionElement = document.Root.Element(NS + "Version");

        // The project is loaded before the version is checked, so a file with an unsupported
        // version still triggers the lookup.
        var project = projectService.Get(projectId);

        var importer = versionElement?.Value switch
        {
            "Version 1.0" => new Importer(new ImportStrategyV1(project, siteService, componentService, CreateValidator())),
            "Version 2.0" => new Importer(new ImportStrategyV2(project, projectService, siteService, componentService)),
            _ => throw new Exception(localizer["InvalidHostSystemFileVersion"].Value)
        };

        importer.Import(document);
    }

    private static Task SaveDocument(XDocument document, Stream stream)
    {
        return document.SaveAsync(stream, SaveOptions.DisableFormatting, cancellationToken: CancellationToken.None);
    }

    private static Task<XDocument> LoadDocument(Stream stream)
    {
        // SetLineInfo keeps the line and position on each node, so schema validation errors can
        // report where they occurred.
        return XDocument.LoadAsync(stream, LoadOptions.PreserveWhitespace | LoadOptions.SetLineInfo, CancellationToken.None);
    }

    private static IValidator CreateValidator()
    {
        // The handler lets schema errors on Signature elements pass. The transformation rewrites
        // the root using an embedded XSLT resource.
        return new Validator("oss-so-1-0-securigate.xsd", SecurigateValidatorHandler.Create(), new Transformation("securigate-oss-so-1-0.xslt"));
    }
}
