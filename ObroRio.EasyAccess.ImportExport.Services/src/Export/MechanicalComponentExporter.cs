/*
 * Exports mechanical components through the EntityExporterBase hooks. LoadEntityList gathers the
 * components, CollectProperties builds nine column headers and GetValuesArray turns each component
 * into nine matching cell texts. The headers mix two resource sets: the first six use the
 * mechanical component names and the last three the general component names. Headers and values
 * still pair up by position only. Success and failure messages reuse the general components export
 * texts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Localization.Model;
using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow.Backstage;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using Utility.Logging;
using MechanicalComponentPropertyNames = ObroRio.EasyAccess.Common.Localization.Model.MechanicalComponent.PropertyNames;
using ComponentPropertyNames = ObroRio.EasyAccess.Common.Localization.Model.Component.PropertyNames;

namespace ObroRio.EasyAccess.ImportExport.Services.Export
{
    public class MechanicalComponentExporter : EntityExporterBase<MechanicalComponent>
    {
        /// <summary>
        /// Source of the components; the constructor guarantees it is non-null.
        /// </summary>
        private readonly IComponentsManager componentsManager;

        /// <summary>
        /// Both outcomes use the general components wording rather than mechanical-specific text.
        /// </summary>
        protected override string ExportSuccessfulMessage { get { return ComponentsExportStrings.ExportSuccessful; } }

        protected override string ExportFailedMessage { get { return ComponentsExportStrings.ExportFailed; } }

        public MechanicalComponentExporter(IComponentsManager componentsManager, ILogger logger, ILoggingManager loggingManager, IProgressIndicator progress) :
            base(logger, loggingManager, progress)
        {
            // Failing here keeps a null manager from surfacing later inside LoadEntityList.
            if (componentsManager == null) throw new ArgumentNullException("componentsManager");

            this.componentsManager = componentsManager;
        }

        protected override IList<MechanicalComponent> LoadEntityList()
        {
            // The manager returns each component paired with entry point data. Only Item1, the
            // component, is kept, and ToList materialises the sequence into the IList the override
            // must return.
            return componentsManager.GetAllMechanicalComponentsWithEntryPoints().Select(mc => mc.Item1).ToList();
        }

        protected override string[] CollectProperties()
        {
            // The header shape matches the other exporters. Description1, Description2 and Note
            // come from ComponentPropertyNames, so editing one resource set changes only part of
            // these headers.
            return new List<string>(9)
            { 
                string.Format("{0} ( {1} )", MechanicalComponentPropertyNames.ResourceManager.GetString("Id", CultureInfo.InvariantCulture), MechanicalComponentPropertyNames.Id),
                string.Format("{0} ( {1} )", MechanicalComponentPropertyNames.ResourceManager.GetString("Position", CultureInfo.InvariantCulture), MechanicalComponentPropertyNames.Position),
                string.Format("{0} ( {1} )", MechanicalComponentPropertyNames.ResourceManager.GetString("Article", CultureInfo.InvariantCulture), MechanicalComponentPropertyNames.Article),
                string.Format("{0} ( {1} )", MechanicalComponentPropertyNames.ResourceManager.GetString("AlternativeArticle", CultureInfo.InvariantCulture), MechanicalComponentPropertyNames.AlternativeArticle),
                string.Format("{0} ( {1} )", MechanicalComponentPropertyNames.ResourceManager.GetString("Count", CultureInfo.InvariantCulture), MechanicalComponentPropertyNames.Count),
                string.Format("{0} ( {1} )", MechanicalComponentPropertyNames.ResourceManager.GetString("CylinderNumber", CultureInfo.InvariantCulture), MechanicalComponentPropertyNames.CylinderNumber),
                string.Format("{0} ( {1} )", ComponentPropertyNames.ResourceManager.GetString("Description1", CultureInfo.InvariantCulture), ComponentPropertyNames.Description1),
                string.Format("{0} ( {1} )", ComponentPropertyNames.ResourceManager.GetString("Description2", CultureInfo.InvariantCulture), ComponentPropertyNames.Description2),
                string.Format("{0} ( {1} )", ComponentPropertyNames.ResourceManager.GetString("Note", CultureInfo.InvariantCulture), ComponentPropertyNames.Note)
            }.ToArray();
        }
        
        protected override string[] GetValuesArray(MechanicalComponent mechanicalComponent)
        {
            // The Position column is filled from ForeignPosition and Article from ArticleNumber.
            // Count and CylinderNumber are formatted with the invariant culture, so a count of 3
            // is written as "3" whatever the machine culture. The order must match
            // CollectProperties.
            return new List<string>(9)
            {
                mechanicalComponent.Id.ToString(CultureInfo.InvariantCulture),
                mechanicalComponent.ForeignPosition,
                mechanicalComponent.ArticleNumber,
                mechanicalComponent.AlternativeArticle,
                mechanicalComponent.Count.ToString(CultureInfo.InvariantCulture),
                mechanicalComponent.CylinderNumber.ToString(CultureInfo.InvariantCulture),
                mechanicalComponent.Description1,
                mechanicalComponent.Description2,
                mechanicalComponent.Note
            }.ToArray();
        }
    }
}
