/*
 * Saves and restores a grid's user-adjusted layout as compact XML: filter, column visibility,
 * order, sort, grouping and width. Layouts are stored per view name, current user and the
 * philosophy id of the current locking plan. When no layout exists for the current philosophy, the
 * user's generic layout (null philosophy id) is used instead. Saving runs inside a working scope
 * and commits through a repository and unit of work resolved from that scope; loading and
 * RemoveAllLayouts use the injected instances. SaveLayout and LoadLayout log and swallow every
 * exception, while RemoveAllLayouts lets exceptions reach the caller.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using DevExpress.Xpf.Grid;
using ObroRio.EasyAccess.Common.Core.LifeTimeScope;
using ObroRio.EasyAccess.Common.Services;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Application;
using ObroRio.EasyAccess.Data.Model.UserPreferences;
using ObroRio.EasyAccess.Presentation.Common.Capabilities;
using Utility.Logging;
using GridLayout = ObroRio.EasyAccess.Data.Model.UserPreferences.GridLayout;

namespace ObroRio.EasyAccess.Presentation.Common.Controllers
{
    public class GridLayoutPersister : IGridLayoutPersister
    {
        public GridLayoutPersister(ILogger logger,
            IGridLayoutRepository repository, IUnitOfWork unitOfWork,
            ICurrentUserManager userManager, ILockingplanManager lockingplanManager, IEditingScopeProvider scopeProvider)
        {
            if (logger == null) throw new ArgumentNullException("logger");
            if (repository == null) throw new ArgumentNullException("repository");
            if (unitOfWork == null) throw new ArgumentNullException("unitOfWork");
            if (userManager == null) throw new ArgumentNullException("userManager");
            if (lockingplanManager == null) throw new ArgumentNullException("lockingplanManager");
            if (scopeProvider == null) throw new ArgumentNullException("scopeProvider");

            this.logger = logger;
            this.repository = repository;
            this.unitOfWork = unitOfWork;
            this.userManager = userManager;
            this.lockingplanManager = lockingplanManager;
            this.scopeProvider = scopeProvider;
        }

        public void SaveLayout(GridControl grid, string viewName)
        {
            // The using block disposes the working scope on every path, including the early return
            // for a restore restart.
            using (scopeProvider.BeginWorkingScope())
            {
                // While the user manager reports a restore restart, nothing is saved.
                if (userManager.IsRestoreRestart) return;
                try
                {
                    // PhilosophyId is nullable; a null value addresses the user's generic layout
                    // slot for this view.
                    var philosophId = lockingplanManager.GetCurrentLockingplanDetails().PhilosophyId;

                    logger.Info("Saving the layout: {0} for user: {1}.", viewName, userManager.GetCurrentUserId());

                    // The record is read through the injected repository, but the write below goes
                    // through the scope's repository. A generic layout copied in by GetGridLayout
                    // is overwritten with the grid's current state on the next line.
                    var gridLayout = GetGridLayout(viewName, philosophId);
                    gridLayout.SerializedLayout = SerializeGridLayout(grid);
                    gridLayout.PhilosophyId = philosophId;

                    // These locals shadow the injected fields, so the save is committed through
                    // the working scope's instances.
                    var unitOfWork = scopeProvider.Resolve<IUnitOfWork>();
                    var repository = scopeProvider.Resolve<IGridLayoutRepository>();
                    repository.InsertOrUpdate(gridLayout);
                    unitOfWork.SaveChanges();

                    logger.Debug("Layout: {0} for user: {1} saved.", viewName, userManager.GetCurrentUserId());
                }
                catch (Exception e)
                {
                    // ToString is not overridden, so the log names this class's type.
                    logger.Error(e, "Couldnt save the Gridlayout in: {0}", ToString());
                }
            }
        }

        /// <summary>
        /// The repository is expected to return an object even when nothing is stored, signalled by
        /// a null SerializedLayout. If the philosophy-specific record has none, the generic
        /// record's XML is copied into the returned object. For example, a philosophy without its
        /// own entry shows the user's generic layout.
        /// </summary>
        private GridLayout GetGridLayout(string viewName, int? philosophyId)
        {
            var layout = repository.LoadForGridAndUserAndPhilosophy(viewName,
                userManager.GetCurrentUserId(), philosophyId);

            //Get Generic Layout
            if (layout.SerializedLayout == null)
            {
                var generic = repository.LoadForGridAndUserAndPhilosophy(viewName, userManager.GetCurrentUserId(), null);
                if (generic.SerializedLayout != null)
                    layout.SerializedLayout = generic.SerializedLayout;
            }

            return layout;
        }

        /// <summary>
        /// Repository failures and errors while applying the XML are logged and swallowed. Because
        /// RestoreGridLayout sets columns one after another, a failure midway can leave a partly
        /// applied layout on the grid.
        /// </summary>
        public void LoadLayout(GridControl grid, string viewName)
        {
            try
            {
                logger.Info("Loading the layout: {0} for user: {1}.", viewName, userManager.GetCurrentUserId());

                var gridLayout = GetGridLayout(viewName, lockingplanManager.GetCurrentLockingplanDetails().PhilosophyId);
                RestoreGridLayout(grid, gridLayout.SerializedLayout);

                logger.Debug("Layout: {0} for user: {1} restored successfully.", viewName, userManager.GetCurrentUserId());
            }
            catch (Exception e)
            {
                logger.Error(e, "Couldnt Load the Gridlayout in: {0}", ToString());
            }
        }

        /// <summary>
        /// This method uses the injected repository and unit of work without a working scope, and
        /// commits at once.
        /// </summary>
        public void RemoveAllLayouts()
        {
            repository.DeleteAllForUser(userManager.GetCurrentUserId());
            unitOfWork.SaveChanges();
        }

        /// <summary>
        /// Produces one SavedLayout element with the filter string and one Column child per grid
        /// column, for example &lt;SavedLayout FilterString=""&gt;&lt;Column FieldName="Name"
        /// IsVisible="true" VisibleIndex="0" SortOrder="Ascending" SortIndex="0" GroupIndex="1"
        /// Width="120" /&gt;&lt;/SavedLayout&gt;. The attribute names must match the constants in
        /// RestoreGridLayout.
        /// </summary>
        private static string SerializeGridLayout(GridControl grid)
        {
            const string savedLayout = "SavedLayout";
            const string filterString = "FilterString";
            const string column = "Column";
            const string fieldName = "FieldName";
            const string isVisible = "IsVisible";
            const string visibleIndex = "VisibleIndex";
            const string sortOrder = "SortOrder";
            const string sortIndex = "SortIndex";
            const string groupIndex = "GroupIndex";
            const string actualWidth = "Width";

            // XAttribute throws ArgumentNullException for a null value, so a null FilterString
            // would make the save fail; SaveLayout's catch then logs it.
            var xmlLayout = new XElement(savedLayout, new XAttribute(filterString, grid.FilterString));

            foreach (var gridColumn in grid.Columns)
            {
                xmlLayout.Add(new XElement(column, new[]
                {
                    new XAttribute(fieldName, gridColumn.FieldName),
                    new XAttribute(isVisible, gridColumn.Visible),
                    new XAttribute(visibleIndex, gridColumn.VisibleIndex),
                    new XAttribute(sortOrder, gridColumn.SortOrder),
                    new XAttribute(sortIndex, gridColumn.SortIndex),
                    new XAttribute(groupIndex, gridColumn.GroupIndex),
                    new XAttribute(actualWidth, gridColumn.ActualWidth)
                }));
            }

            // DisableFormatting keeps the stored XML on one line without indentation.
            return xmlLayout.ToString(SaveOptions.DisableFormatting);
        }

        private void RestoreGridLayout(GridControl grid, string serializedLayout)
        {
            // With nothing stored, the grid keeps its current layout.
            if (string.IsNullOrEmpty(serializedLayout))
                return;

            // ToDictionary throws if two columns share a FieldName; LoadLayout's catch then logs
            // that failure.
            var columns = grid.Columns.ToDictionary(c => c.FieldName);
            const string nameOfColumnNode = "Column";
            const string fieldNameAttribute = "FieldName";
            const string isVisibleAttribute = "IsVisible";
            const string visibleIndexAttribute = "VisibleIndex";
            const string sortOrderAttribute = "SortOrder";
            const string sortIndexAttribute = "SortIndex";
            const string groupIndexAttribute = "GroupIndex";
            const string actualWidthAttribute = "Width";
            const string filterStringAttribute = "FilterString";

            XElement xml;

            try
            {
                // Malformed XML is logged and the method returns before any grid property is
                // touched.
                xml = XElement.Parse(serializedLayout);
            }
            catch (Exception e)
            {
                logger.Error(e, "Failed to deserialize layout for grid!");
                return;
            }

            // A missing FilterString attribute clears the grid's filter rather than keeping it.
            grid.FilterString = (string)xml.Attribute(filterStringAttribute) ?? string.Empty;

            // Stored columns that are unnamed or no longer in the grid are skipped. Grid columns
            // without a stored entry keep their current settings.
            foreach (var xmlElement in xml.Elements(nameOfColumnNode))
            {
                var fieldName = (string)xmlElement.Attribute(fieldNameAttribute);
                if (!string.IsNullOrEmpty(fieldName) && columns.ContainsKey(fieldName))
                {
                    var column = columns[fieldName];
                    // The explicit XAttribute casts throw when a required attribute is missing or
                    // its text does not parse. Only SortIndex is optional and falls back to the
                    // column's current value.
                    column.Visible = (bool)xmlElement.Attribute(isVisibleAttribute);
                    column.VisibleIndex = (int)xmlElement.Attribute(visibleIndexAttribute);
                    column.SortOrder = (DevExpress.Data.ColumnSortOrder)Enum.Parse(typeof(DevExpress.Data.ColumnSortOrder), (string)xmlElement.Attribute(sortOrderAttribute));
                    column.SortIndex = (int?)xmlElement.Attribute(sortIndexAttribute) ?? column.SortIndex;
                    column.GroupIndex = (int)xmlElement.Attribute(groupIndexAttribute);
                    // The width saved from ActualWidth is restored as the column's Width.
                    column.Width = (double)xmlElement.Attribute(actualWidthAttribute);
                }
            }
        }

        private readonly ILogger logger;
        private readonly IGridLayoutRepository repository;
        private readonly IUnitOfWork unitOfWork;
        private readonly ICurrentUserManager userManager;
        private readonly ILockingplanManager lockingplanManager;
        private IEditingScopeProvider scopeProvider;
    }
}
