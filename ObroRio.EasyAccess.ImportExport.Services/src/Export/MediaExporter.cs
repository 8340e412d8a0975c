/*
 * Exports the media of the current user's locking plan through EntityExporterBase. LoadEntityList
 * queries the repository, CollectProperties builds thirteen headers and GetValuesArray converts
 * each medium into thirteen matching cells. Only the Id is read from the base Medium type; every
 * other column comes from ForeignMedium, so media of any other type export with just their Id
 * filled. The query loads the article data that GetValuesArray reads, so rows are built from an
 * already materialised list.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Globalization;
using System.Linq;
using ObroRio.EasyAccess.Common.Core.Notifications;
using ObroRio.EasyAccess.Common.Localization.Model;
using ObroRio.EasyAccess.Common.Localization.Presentation.MainWindow.Backstage;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Media;
using ObroRio.EasyAccess.Data.Model.Media;
using ObroRio.EasyAccess.ImportExport.Common.Helpers;
using Utility.Logging;
using MediumPropertyNames = ObroRio.EasyAccess.Common.Localization.Model.Medium.PropertyNames;

namespace ObroRio.EasyAccess.ImportExport.Services.Export
{
    public class MediaExporter : EntityExporterBase<Medium>
    {
        /// <summary>
        /// Query source for media; paired with the current user manager to pick the locking plan.
        /// </summary>
        private readonly IMediaRepository mediaRepository;
        private readonly ICurrentUserManager currentUserManager;

        protected override string ExportSuccessfulMessage { get { return MediaExportStrings.ExportSuccessful; } }

        protected override string ExportFailedMessage { get { return MediaExportStrings.ExportFailed; } }

        public MediaExporter(IMediaRepository mediaRepository, ICurrentUserManager currentUserManager, 
            ILogger logger, ILoggingManager loggingManager, IProgressIndicator progress) :
            base(logger, loggingManager, progress)
        {
            if (mediaRepository == null) throw new ArgumentNullException("mediaRepository");
            // Both dependencies are checked before assignment, so LoadEntityList can rely on them.
            if (currentUserManager == null) throw new ArgumentNullException("currentUserManager");

            this.mediaRepository = mediaRepository;
            this.currentUserManager = currentUserManager;
        }

        protected override IList<Medium> LoadEntityList()
        {
            // Fetches media for the locking plan id reported by the current user manager. The
            // Include calls on the Entity Framework query bring MediumManagementStatus, Article
            // and Article.MultiApplication in the same query. ToList runs the query once, so
            // GetValuesArray works on objects that are already loaded, including the Article
            // behind the Color column.
            return mediaRepository.AllForLockingplan(currentUserManager.GetCurrentLockingplanId()).
                Include(m => m.MediumManagementStatus).
                Include(m => m.Article).
                Include(m => m.Article.MultiApplication).ToList();
        }

        protected override string[] CollectProperties()
        {
            // Capacity 13 matches the thirteen headers added below.
            var list = new List<string>(13);
            // Fetched once so every header below reads from the same resource set.
            var resourceManager = MediumPropertyNames.ResourceManager;

            // Each header combines, through StringFormat, the invariant resource text with the
            // property text; the order of these calls must match GetValuesArray.
            list.Add(string.Format(StringFormat, resourceManager.GetString("Id", CultureInfo.InvariantCulture), MediumPropertyNames.Id));
            list.Add(string.Format(StringFormat, resourceManager.GetString("DesignationCode", CultureInfo.InvariantCulture), MediumPropertyNames.DesignationCode));
            list.Add(string.Format(StringFormat, resourceManager.GetString("DesignationName", CultureInfo.InvariantCulture), MediumPropertyNames.DesignationName));
            list.Add(string.Format(StringFormat, resourceManager.GetString("MechanicalMediaId", CultureInfo.InvariantCulture), MediumPropertyNames.MechanicalMediaId));
            list.Add(string.Format(StringFormat, resourceManager.GetString("MediaCode", CultureInfo.InvariantCulture), MediumPropertyNames.MediaCode));
            list.Add(string.Format(StringFormat, resourceManager.GetString("MediumKind", CultureInfo.InvariantCulture), MediumPropertyNames.MediumKind));
            list.Add(string.Format(StringFormat, resourceManager.GetString("MediumType", CultureInfo.InvariantCulture), MediumPropertyNames.MediumType));
            list.Add(string.Format(StringFormat, resourceManager.GetString("Description", CultureInfo.InvariantCulture), MediumPropertyNames.Description));
            list.Add(string.Format(StringFormat, resourceManager.GetString("SegmentSize", CultureInfo.InvariantCulture), MediumPropertyNames.SegmentSize));
            // The value for this Color header comes from the article's BowColor rather than from a
            // medium property.
            list.Add(string.Format(StringFormat, resourceManager.GetString("Color", CultureInfo.InvariantCulture), MediumPropertyNames.Color));
            list.Add(string.Format(StringFormat, resourceManager.GetString("KeyType", CultureInfo.InvariantCulture), MediumPropertyNames.KeyType));
            list.Add(string.Format(StringFormat, resourceManager.GetString("MultiApplication", CultureInfo.InvariantCulture), MediumPropertyNames.MultiApplication));
            list.Add(string.Format(StringFormat, resourceManager.GetString("Group", CultureInfo.InvariantCulture), MediumPropertyNames.Group));
            
            return list.ToArray();
        }

        protected override string[] GetValuesArray(Medium medium)
        {
            // This is null when the medium is not a ForeignMedium; the null-conditional reads
            // below then yield null for all twelve non-Id columns instead of throwing.
            var foreignMedium = medium as ForeignMedium;

            // The order mirrors CollectProperties: MechanicalMediaId receives
            // ForeignMechanicalNumber and MediaCode receives ForeignMediumCode. For example, a
            // plain Medium with Id 7 produces "7" followed by twelve nulls.
            return new List<string>(13)
            {
                medium.Id.ToString(CultureInfo.InvariantCulture),
                foreignMedium?.ForeignDesignationCode,
                foreignMedium?.ForeignDesignationName,
                foreignMedium?.ForeignMechanicalNumber,
                foreignMedium?.ForeignMediumCode,
                foreignMedium?.ForeignMediumKind,
                foreignMedium?.ForeignMediumType,
                foreignMedium?.Description,
                foreignMedium?.ForeignSegmentSize,
                foreignMedium?.Article.BowColor,
                foreignMedium?.ForeignKeyType,
                foreignMedium?.ForeignMultiApplication,
                foreignMedium?.ForeignGroup
            }.ToArray();
        }
    }
}
