/*
 * Runs a permission-filtered full-text search over a locking plan's records and returns up to 50
 * hits with localized table and column names. Search turns the raw term into three fixed SQL
 * parameters and matches the term against the localized names of several enumerations to get
 * id/text pairs. It hands only the counts of those matches to CreateFullTextSelectFullQuery, which
 * joins one SELECT per searchable column into a UNION ALL text, asking the current user manager
 * which sections may be included. CreateMultiNumberParameters builds the numbered parameters that
 * the enum branches reference, so names and counts on both sides must agree. The rows are mapped
 * to SearchItem and then labelled through resource managers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Text;
using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Common.Localization.Model.Common;
using ObroRio.EasyAccess.Common.Localization.Model.ElectronicComponent;
using ObroRio.EasyAccess.Common.Services.Security;
using ObroRio.EasyAccess.Common.Services.Security.Data;
using ObroRio.EasyAccess.Common.Services.Utils;
using ObroRio.EasyAccess.Data.DataLayer.Contexts;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.ReadStore;

namespace ObroRio.EasyAccess.Common.Services
{
	/// <summary>
	/// Keeps the data context and three managers for the life of the instance; the only other state
	/// is the full-text flag read once at construction.
	/// </summary>
	public class SearchManager : ISearchManager
	{
		#region Fields

		/// <summary>
		/// Schema of the component, door group and entry point tables; the same name is also
		/// written literally inside several SQL fragments below.
		/// </summary>
		private const string ComponentsSchema = "Components";

		/// <summary>
		/// Separator between branches; ALL keeps duplicate rows instead of making the server remove
		/// them, so one record can appear once per matching column.
		/// </summary>
		private const string Union = " UNION ALL ";

		/// <summary>
		/// Server query whose single value is 1 when the full-text component is installed.
		/// </summary>
		private const string IsFullTextSearchInstalled = "SELECT FULLTEXTSERVICEPROPERTY('ISFULLTEXTINSTALLED')";
		private readonly SoltaTra context;

		private readonly ICurrentUserManager currentUserManager;

		private readonly IMediaManager mediaManager;
		private readonly IComponentsManager componentsManager;
		/// <summary>
		/// Set in the constructor and never refreshed, so a change on the server is seen only by a
		/// new instance.
		/// </summary>
		private readonly bool isQuickSearchInstalled;

		#endregion

		#region Constructors

		public SearchManager(IUnitOfWork unitOfWork, ICurrentUserManager currentUserManager, IMediaManager mediaManager, IComponentsManager componentsManager)
		{
			context = unitOfWork.Context;
			this.currentUserManager = currentUserManager;
			this.mediaManager = mediaManager;
			this.componentsManager = componentsManager;
			// FirstOrDefault yields null when no row comes back, and null compares unequal to 1,
			// so anything but an explicit 1 counts as not installed. The query runs once per
			// constructed instance, so building a SearchManager costs a database round trip.
			isQuickSearchInstalled = context.Database.SqlQuery<int?>(IsFullTextSearchInstalled).FirstOrDefault() == 1;
		}
		#endregion

		#region  Methods

		public bool IsQuickSearchInstalled()
		{
			return isQuickSearchInstalled;
		}

		/// <summary>
		/// Returns an empty sequence for null, empty or whitespace terms before any database work.
		/// Otherwise the term is used three ways: as a full-text condition for the CONTAINS
		/// branches, as an integer for the number branches, and as a plain substring matched
		/// against localized enumeration names, whose matches become extra parameters.
		/// </summary>
		public IEnumerable<SearchItem> Search(string searchterm, int lockingplanId)
		{
			if (string.IsNullOrWhiteSpace(searchterm))
			{
				return Enumerable.Empty<SearchItem>();
			}

			// regular search
			var keywordsParser = new FullTextKeywordsParser(searchterm);
			var paramLockingplanId = new SqlParameter("LockingplanId", SqlDbType.Int) { Value = lockingplanId };
			// The parser's output, not the raw term, is bound to @SearchTerm, which every CONTAINS
			// branch uses; it is declared as NVARCHAR(4000).
			var paramSearchTerm = new SqlParameter("SearchTerm", SqlDbType.NVarChar, 4000) { Value = keywordsParser.BuildFullTextCondition() };
			// Holds the term as an int when it parses: " 123 " gives 123, and a number branch then
			// matches a stored 41235 through LIKE '%123%'. Text such as "abc" gives null.
			var paramSearchNumber = new SqlParameter("SearchNumber", SqlDbType.Int) { Value = GetSearchId(searchterm) };
			// Boxing a null int? leaves Value null, and a SqlParameter with a null Value counts as
			// not supplied, so DBNull is set to send SQL NULL instead. Concatenating NULL into the
			// LIKE pattern makes every number branch return no rows.
			if (paramSearchNumber.Value == null)
			{
				paramSearchNumber.Value = DBNull.Value;
			}
			// Each lookup keeps only the enumeration entries whose localized name contains the
			// term; the same maps feed both the branch counts and the parameter values below, so
			// they are computed once and reused for both.
			var cylinderTypeItems = GetCylinderTypeItems(searchterm);
			var cylinderModelItems = GetCylinderModelItems(searchterm);
			var cylinderMountingTypeItems = GetCylinderMountingTypeItems(searchterm);
			var freepassModeItems = GetFreepassModeItems(searchterm);
			var softwareConfigurationItems = GetSoftwareConfigurationItems(searchterm);
			var mediumManagementStatusItems = GetMediumManagementStatusItems(searchterm);
			// Only counts go into the SQL text; the localized names themselves travel as
			// parameters.
			var sqlQuery = this.CreateFullTextSelectFullQuery(
				mediumManagementStatusItems.Count,
				cylinderTypeItems.Count,
				cylinderModelItems.Count,
				cylinderMountingTypeItems.Count,
				freepassModeItems.Count,
				softwareConfigurationItems.Count);

			// The three fixed parameters come first; order in the array does not matter because
			// each parameter is bound by its name.
			object[] parameters =
			{
				paramLockingplanId,
				paramSearchTerm,
				paramSearchNumber
			};

			// Each prefix must equal the column argument passed to CreateSearchEnumSql for that
			// enumeration, because the SQL refers to @{prefix}Id{n} and @{prefix}Value{n}; the
			// prefix "SwConfig" pairs with the SwConfig branch. A mismatch would leave a
			// placeholder without a parameter and the query would fail.
			var paramMediumManagementStatusText = CreateMultiNumberParameters("ManagementStatus", mediumManagementStatusItems);
			var paramCylinderTypeText = CreateMultiNumberParameters("CylinderType", cylinderTypeItems);
			var paramCylinderModelText = CreateMultiNumberParameters("CylinderModel", cylinderModelItems);
			var paramCylinderMountingTypeText = CreateMultiNumberParameters("CylinderMountingType", cylinderMountingTypeItems);
			var paramCylinderFreepassMode = CreateMultiNumberParameters("CylinderFreePassMode", freepassModeItems);
			var paramSoftwareConfigurationText = CreateMultiNumberParameters("SwConfig", softwareConfigurationItems);
			// Parameters for enumerations whose branch was left out for lack of permission are
			// still added; the SQL simply never references them.
			parameters = parameters
				.Concat(paramMediumManagementStatusText)
				.Concat(paramCylinderTypeText)
				.Concat(paramCylinderModelText)
				.Concat(paramCylinderMountingTypeText)
				.Concat(paramCylinderFreepassMode)
				.Concat(paramSoftwareConfigurationText)
				.ToArray();
			// Columns are bound to SearchItem by the aliases Id, TableName, ColumnName, Value and
			// Length that every branch produces.
			List<SearchItem> searchResults = context.Database.SqlQuery<SearchItem>(sqlQuery, parameters).ToList();
			return LocalizeSearchResults(searchResults);

		}

		/// <summary>
		/// Localizes the medium management status names through the medium resource set and keeps
		/// those containing the term.
		/// </summary>
		private IDictionary<int, string> GetMediumManagementStatusItems(string searchterm)
		{
			var items = mediaManager.GetMediaManagementStatusIdAndName();
			return GetLocalizedMatchedItems(items, searchterm, Localization.Model.Medium.MediaManagementStatus.EnumNames.ResourceManager);
		}

		/// <summary>
		/// Same pattern for each cylinder-related enumeration: ids and raw names come from the
		/// components manager, names are localized with that enumeration's own resource set, and
		/// only entries containing the term are kept.
		/// </summary>
		private IDictionary<int, string> GetCylinderTypeItems(string searchterm)
		{
			var items = componentsManager.GetCylinderTypesIdsAndNames();
			return GetLocalizedMatchedItems(items, searchterm, Localization.Model.ElectronicComponent.CylinderType.EnumNames.ResourceManager);
		}

		private IDictionary<int, string> GetCylinderModelItems(string searchterm)
		{
			var items = componentsManager.GetCylinderModelsIdsAndNames();
			return GetLocalizedMatchedItems(items, searchterm, Localization.Model.ElectronicComponent.CylinderModel.EnumNames.ResourceManager);
		}

		private IDictionary<int, string> GetCylinderMountingTypeItems(string searchterm)
		{
			var items = componentsManager.GetCylinderMountingTypesIdsAndNames();
			return GetLocalizedMatchedItems(items, searchterm, Localization.Model.ElectronicComponent.CylinderMountingType.EnumNames.ResourceManager);
		}

		private IDictionary<int, string> GetFreepassModeItems(string searchterm)
		{
			var items = componentsManager.GetFreepassModeIdsAndNames();
			return GetLocalizedMatchedItems(items, searchterm, Localization.Model.ElectronicComponent.FreepassMode.EnumNames.ResourceManager);
		}

		/// <summary>
		/// Same lookup for software configurations, localized through their own resource set.
		/// </summary>
		private IDictionary<int, string> GetSoftwareConfigurationItems(string searchterm)
		{
			var items = componentsManager.GetSoftwareConfigurationsIdsAndNames();
			return GetLocalizedMatchedItems(items, searchterm, Localization.Model.ElectronicComponent.SoftwareConfiguration.EnumNames.ResourceManager);

		}

		/// <summary>
		/// Fills LocalizedTableName and LocalizedColumnName in place and returns the same list.
		/// ResourceManager.GetString returns null for a key it does not hold, so an unknown table
		/// name leaves LocalizedTableName null rather than raising an error.
		/// </summary>
		private IList<SearchItem> LocalizeSearchResults(List<SearchItem> searchresults)
		{
			foreach (var sr in searchresults)
			{
				sr.LocalizedTableName = Localization.Model.TableNames.ResourceManager.GetString(sr.TableName);
				// The table name picks the resource set used for the column label; tables not
				// listed below keep the raw column name.
				switch (sr.TableName)
				{
					case "AccessProfile":
						sr.LocalizedColumnName = Localization.Model.AccessProfile.PropertyNames.ResourceManager.GetString(sr.ColumnName);
						break;
					case "Calendar":
						sr.LocalizedColumnName = Localization.Model.Calendars.PropertyNames.ResourceManager.GetString(sr.ColumnName);
						break;
					case "ComponentTimeProfile":
					// Both time profile kinds take their labels from the common strings.
					case "MediumTimeProfile":
						sr.LocalizedColumnName = Localization.Model.Common.CommonStrings.ResourceManager.GetString(sr.ColumnName);
						break;
					case "Component":
						sr.LocalizedColumnName = Localization.Model.Component.PropertyNames.ResourceManager.GetString(sr.ColumnName);
						break;
					case "DoorGroup":
						sr.LocalizedColumnName = Localization.Model.DoorGroup.PropertyNames.ResourceManager.GetString(sr.ColumnName);
						break;
					case "ElectronicComponent":
						// Component columns such as ArticleNumber or Note are reported under
						// ElectronicComponent or MechanicalComponent by the CASE in the component
						// branches, so a label missing from the specific set falls back to the
						// shared component property names.
						sr.LocalizedColumnName = Localization.Model.ElectronicComponent.PropertyNames.ResourceManager.GetString(sr.ColumnName) ?? Localization.Model.Component.PropertyNames.ResourceManager.GetString(sr.ColumnName);
						break;
					case "EntryPoint":
						sr.LocalizedColumnName = Localization.Model.EntryPoint.PropertyNames.ResourceManager.GetString(sr.ColumnName);
						break;
					case "MechanicalComponent":
						sr.LocalizedColumnName = Localization.Model.MechanicalComponent.PropertyNames.ResourceManager.GetString(sr.ColumnName) ?? Localization.Model.Component.PropertyNames.ResourceManager.GetString(sr.ColumnName);
						break;
					case "Medium":
						sr.LocalizedColumnName = Localization.Model.Medium.PropertyNames.ResourceManager.GetString(sr.ColumnName);
						break;
					case "Person":
						sr.LocalizedColumnName = Localization.Model.People.PropertyNames.ResourceManager.GetString(sr.ColumnName);
						break;
					default:
						sr.LocalizedColumnName = sr.ColumnName;
						break;
				}
			}
			return searchresults;
		}

		/// <summary>
		/// Creates the full SQL query for full text search
		/// </summary>
		/// <returns>SQL query</returns>
		private string CreateFullTextSelectFullQuery(
			int mediumManagementStatusCount,
			int cylinderTypesCount,
			int cylinderModelsCount,
			int cylinderMountingTypesCount,
			int freepassModesCount,
			int softwareConfigsCount
			)
		{
			// Branches are appended in section order, and each helper prefixes UNION ALL only when
			// the builder already holds text, so the first branch emitted, whichever section it
			// comes from, has no leading separator.
			var queryBuilder = new StringBuilder();
			// Access profiles and door groups are searched only under the FocusPro philosophy.
			// The other sections do not depend on it.
			bool isLockingplanSearch = currentUserManager.GetCurrentLockingPlanPhilosophy() == Philosophy.FocusPro;
			// Component time profiles sit inside this check, so they need both permissions and the
			// FocusPro philosophy.
			if (isLockingplanSearch && currentUserManager.CanExecute(AccessProfilesActions.AccessProfilesManagementRead))
			{
				// Access profile descriptions and names
				CreateSearchTableSql(queryBuilder, "AccessProfiles", "AccessProfile", new[] { "Description", "Name" }, true);
				// Component time profile descriptions and names
				if (currentUserManager.CanExecute(TimeProfileActions.MediaTimeProfileManagementRead))
				{
					CreateSearchTableSql(queryBuilder, "AccessProfiles", "ComponentTimeProfile", new[] { "Description", "Name" }, true);
				}
			}

			if (currentUserManager.CanExecute(TimeProfileActions.CalendarTimeProfileManagementRead))
			{
				// Calendars names and descriptions
				CreateSearchTableSql(queryBuilder, "Calendars", "Calendar", new[] { "Name", "Description" }, true);
			}

			// Doorgroup names and descriptions
			if (isLockingplanSearch && currentUserManager.CanExecute(ComponentsActions.DoorGroupsManagementRead))
			{
				CreateSearchTableSql(queryBuilder, ComponentsSchema, "DoorGroup", new[] { "Name", "Description" }, true);
			}
			//entrypoints content
			if (currentUserManager.CanExecute(ComponentsActions.EntryPointsManagementRead))
			{
				// Entry points are searched by their own columns and then by the names of
				// hierarchy nodes above them; each of the four helpers below adds its own
				// branches.
				CreateSearchTableSql(queryBuilder, ComponentsSchema, "EntryPoint", new[] { "DoorNumber", "RoomName" }, true);
				CreateEntryPointPropertySearchQuery(queryBuilder);
				CreateEntryPointBuildingSearchQuery(queryBuilder);
				CreateEntryPointFloorSearchQuery(queryBuilder);
				CreateEntryPointTenantCompanySearchQuery(queryBuilder);
			}

			//components content
			if (currentUserManager.CanExecute(ComponentsActions.MechanicalComponentsManagementRead) &&
				currentUserManager.CanExecute(ComponentsActions.ElectronicComponentsManagementRead))
			{
				// Component rows need both read permissions because the CASE can label any
				// component as either kind; it tests whether an ElectronicComponent row shares the
				// id.
				CreateSearchSpecialTableSql(queryBuilder, ComponentsSchema, "Component", new[] { "ArticleNumber", "Description1", "Description2", "Note" },
					"CASE WHEN EXISTS (SELECT EC.Id FROM [Components].[ElectronicComponent] EC WHERE EC.[Id] = T.[Id]) THEN N'ElectronicComponent' ELSE N'MechanicalComponent' END", true);

				CreateSearchLinkedSpecialTableSql(queryBuilder, ComponentsSchema, "Component", "Status", ComponentsSchema, "Status", "Name", "T.[StatusId] = LT.[Id]",
						"CASE WHEN EXISTS (SELECT EC.Id FROM [Components].[ElectronicComponent] EC WHERE EC.[Id] = T.[Id]) THEN N'ElectronicComponent' ELSE N'MechanicalComponent' END", true);
			}
			if (currentUserManager.CanExecute(ComponentsActions.MechanicalComponentsManagementRead))
			{
				// MechanicalComponent gets no direct LockingplanId condition here; the subquery
				// keeps only ids of Component rows in the requested locking plan. The same filter
				// text recurs for every branch below that queries the MechanicalComponent or
				// ElectronicComponent tables.
				CreateSearchTableSql(queryBuilder, ComponentsSchema, "MechanicalComponent", new[] { "AlternativeArticle" }, false,
					" T.[Id] in (SELECT C.[Id] FROM [Components].[Component] AS C WHERE C.[LockingplanId] = @LockingplanId) ");
				CreateSearchLinkedSpecialTableSql(queryBuilder, ComponentsSchema, "MechanicalComponent", "Position",
						ComponentsSchema, "ConceptPosition", "Position", "T.[ConceptPositionId] = LT.[Id]", "N'MechanicalComponent'",
						false, " T.[Id] in (SELECT C.[Id] FROM [Components].[Component] AS C WHERE C.[LockingplanId] = @LockingplanId) ");
				CreateSearchLinkedSpecialTableSql(queryBuilder, ComponentsSchema, "MechanicalComponent", "RoomName",
						ComponentsSchema, "EntryPoint", "RoomName", "T.[Id] = LT.[MechanicalComponentId]", "N'MechanicalComponent'",
						false, " T.[Id] in (SELECT C.[Id] FROM [Components].[Component] AS C WHERE C.[LockingplanId] = @LockingplanId) ");
				CreateSearchLinkedSpecialTableSql(queryBuilder, ComponentsSchema, "MechanicalComponent", "DoorNumber",
						ComponentsSchema, "EntryPoint", "DoorNumber", "T.[Id] = LT.[MechanicalComponentId]", "N'MechanicalComponent'",
						false, " T.[Id] in (SELECT C.[Id] FROM [Components].[Component] AS C WHERE C.[LockingplanId] = @LockingplanId) ");
			}
			// electronic component
			if (currentUserManager.CanExecute(ComponentsActions.ElectronicComponentsManagementRead))
			{
				// UiuNumber and CylinderCode are matched on digits through @SearchNumber rather
				// than by full text, so they only yield hits when the whole term is an integer.
				CreateSearchNumberSql(queryBuilder, ComponentsSchema, "ElectronicComponent", "UiuNumber", "UiuNumber", false,
					" T.[Id] in (SELECT C.[Id] FROM [Components].[Component] AS C WHERE C.[LockingplanId] = @LockingplanId) ");
				// Each enum branch is emitted only when at least one localized name matched; its
				// Value is the localized name passed in as a parameter, not data read from the
				// table.
				CreateSearchEnumSql(queryBuilder, ComponentsSchema, "ElectronicComponent", "CylinderType", "TypeId", cylinderTypesCount, false,
					" T.[Id] in (SELECT C.[Id] FROM [Components].[Component] AS C WHERE C.[LockingplanId] = @LockingplanId) ");
				CreateSearchEnumSql(queryBuilder, ComponentsSchema, "ElectronicComponent", "CylinderModel", "ModelId", cylinderModelsCount, false,
					" T.[Id] in (SELECT C.[Id] FROM [Components].[Component] AS C WHERE C.[LockingplanId] = @LockingplanId) ");
				CreateSearchEnumSql(queryBuilder, ComponentsSchema, "ElectronicComponent", "CylinderMountingType", "MountingTypeId", cylinderMountingTypesCount, false,
					" T.[Id] in (SELECT C.[Id] FROM [Components].[Component] AS C WHERE C.[LockingplanId] = @LockingplanId) ");
				CreateSearchEnumSql(queryBuilder, ComponentsSchema, "ElectronicComponent", "CylinderFreePassMode", "FreepassModeId", freepassModesCount, false,
					" T.[Id] in (SELECT C.[Id] FROM [Components].[Component] AS C WHERE C.[LockingplanId] = @LockingplanId) ");
				CreateSearchEnumSql(queryBuilder, ComponentsSchema, "ElectronicComponent", "SwConfig", "SwConfigId", softwareConfigsCount, false,
					" T.[Id] in (SELECT C.[Id] FROM [Components].[Component] AS C WHERE C.[LockingplanId] = @LockingplanId) ");
				CreateSearchNumberSql(queryBuilder, ComponentsSchema, "ElectronicComponent", "CylinderCode", "CylinderCode", false,
					" T.[Id] in (SELECT C.[Id] FROM [Components].[Component] AS C WHERE C.[LockingplanId] = @LockingplanId) ");
			}

			//MediaManagement
			if (currentUserManager.CanExecute(MediaActions.MediaManagementRead))
			{
				// Medium description and code
				CreateSearchTableSql(queryBuilder, "Media", "Medium", new[] { "Description" }, true);

				CreateSearchLinkedTableSql(queryBuilder, "Media", "Medium", "DesignationCode", "Media", "Designation", "Code", "T.[DesignationId] = LT.[Id]", true);
				CreateSearchLinkedTableSql(queryBuilder, "Media", "Medium", "DesignationName", "Media", "Designation", "Name", "T.[DesignationId] = LT.[Id]", true);
				CreateSearchLinkedTableSql(queryBuilder, "Media", "Medium", "Description", "Media", "Designation", "Description", "T.[DesignationId] = LT.[Id]", true);
				// Media management status text
				CreateSearchEnumSql(queryBuilder, "Media", "Medium", "ManagementStatus", "MediumManagementStatusId", mediumManagementStatusCount, true);

				// The displayed column name MediaCode differs from the stored column MediumCode;
				// the first is the key LocalizeSearchResults looks up.
				CreateSearchNumberSql(queryBuilder, "Media", "Medium", "MediaCode", "MediumCode", true);
			}

			//personnel management
			if (currentUserManager.CanExecute(PeopleActions.PersonManagementRead))
			{
				// person names
				var personTable = "People";
				// Person branches pass neither a flag nor filter text, so
				// AppendFilterLockingplanSql adds no locking plan condition to them.
				CreateSearchTableSql(queryBuilder, personTable, "Person", new[] { "FirstName", "LastName", "Free1", "Free2", "Function", "PersonalId" });
				CreateSearchLinkedTableSql(queryBuilder, personTable, "Person", "Group", "People", "PeopleGroup", "Name", "T.[GroupId] = LT.[Id]");
				CreateSearchLinkedTableSql(queryBuilder, personTable, "Person", "Status", "People", "Status", "Name", "T.[StatusId] = LT.[Id]");
				CreateSearchLinkedTableSql(queryBuilder, personTable, "Person", "StatusDescription", "People", "Status", "Description", "T.[StatusId] = LT.[Id]");
			}
			if (queryBuilder.Length == 0)
			{
				queryBuilder.Append(" SELECT NULL AS Id, NULL AS TableName, NULL AS ColumnName, NULL AS Value, NULL AS Length WHERE 1 = 0 ");
			}
			// Added last so the wrapper encloses every branch; TOP 50 with ORDER BY Length keeps
			// the 50 shortest matched values, so a 4-character name ranks ahead of a 30-character
			// note.
			queryBuilder.Insert(0, "SELECT TOP 50 TMain.* FROM ( ");
			// If the user may read none of the sections, queryBuilder holds only a branch that
			// returns no rows, so the query stays valid and yields an empty result.
			queryBuilder.Append(" ) AS TMain ORDER BY Length");
			return queryBuilder.ToString();
		}

		/// <param name="querybuilder">Query Builder object</param>
		/// <param name="schema">Database table schema</param>
		/// <param name="table">Database table name</param>
		/// <param name="columns">Database table string columns</param>
		/// <param name="filterLockingplan">Add filterLoackingplan condition</param>
		private void CreateSearchTableSql(StringBuilder querybuilder, string schema, string table, string[] columns, bool filterLockingplan = false, string lockingplanFilterSql = null)
		{
			// One branch per column, each with the same five output columns in the same order,
			// which both UNION ALL and the SearchItem mapping need. For schema "Calendars", table
			// "Calendar" and column "Name" the branch selects T.[Name] from [Calendars].[Calendar]
			// where CONTAINS(T.[Name], @SearchTerm). CONTAINS needs a full-text index on the
			// searched column.
			foreach (var column in columns)
			{
				if (querybuilder.Length > 0)
				{
					querybuilder.AppendLine(Union);
				}
				// Table and column names go into the text inside brackets and N'' literals rather
				// than as parameters, because SQL parameters cannot stand for identifiers.
				querybuilder.AppendFormat(" SELECT T.[Id] AS Id, N'{0}' AS TableName, N'{1}' AS ColumnName, T.[{1}] AS Value, LEN(T.[{1}]) AS Length ", table, column);
				querybuilder.AppendFormat(" FROM [{0}].[{1}] AS T ", schema, table);
				querybuilder.AppendFormat(" WHERE CONTAINS(T.[{0}], @SearchTerm) ", column);
				AppendFilterLockingplanSql(querybuilder, filterLockingplan, lockingplanFilterSql);
			}
		}

		/// <summary>
		/// Same as CreateSearchTableSql, except that tableNameSql is raw SQL evaluated per row for
		/// the TableName column instead of a quoted literal; callers pass a CASE expression or an
		/// N'' literal.
		/// </summary>
		private void CreateSearchSpecialTableSql(StringBuilder querybuilder, string schema, string table, string[] columns, string tableNameSql,
			bool filterLockingplan = false, string lockingplanFilterSql = null)
		{
			foreach (var column in columns)
			{
				if (querybuilder.Length > 0)
				{
					querybuilder.AppendLine(Union);
				}
				querybuilder.AppendFormat(" SELECT T.[Id] AS Id, {0} AS TableName, N'{1}' AS ColumnName, T.[{1}] AS Value, LEN(T.[{1}]) AS Length ", tableNameSql, column);
				querybuilder.AppendFormat(" FROM [{0}].[{1}] AS T ", schema, table);
				querybuilder.AppendFormat(" WHERE CONTAINS(T.[{0}], @SearchTerm) ", column);
				AppendFilterLockingplanSql(querybuilder, filterLockingplan, lockingplanFilterSql);
			}
		}
		/// <summary>
		/// Emits one branch that searches a column of the joined table LT but reports T's id and
		/// the given display column name; linkCondition becomes the ON clause and must use the
		/// aliases T and LT. The locking plan filter applies to T.
		/// </summary>
		private void CreateSearchLinkedTableSql(StringBuilder querybuilder, string schema, string table, string column, string linkedSchema, string linkedTable, string linkedColumn, string linkCondition, bool filterLockingplan = false, string lockingplanFilterSql = null)
		{
			if (querybuilder.Length > 0)
			{
				querybuilder.AppendLine(Union);
			}
			querybuilder.AppendFormat(" SELECT T.[Id] AS Id, N'{0}' AS TableName, N'{1}' AS ColumnName, LT.[{2}] AS Value, LEN(LT.[{2}]) AS Length ", table, column, linkedColumn);
			querybuilder.AppendFormat(" FROM [{0}].[{1}] AS T INNER JOIN [{2}].[{3}] AS LT ON {4} ", schema, table, linkedSchema, linkedTable, linkCondition);
			querybuilder.AppendFormat(" WHERE CONTAINS(LT.[{0}], @SearchTerm) ", linkedColumn);
			AppendFilterLockingplanSql(querybuilder, filterLockingplan, lockingplanFilterSql);
		}

		/// <summary>
		/// Hierarchy nodes form a tree through ParentId, with ParentId null at the root; an entry
		/// point's property is the root above its node. Each of the four branches assumes a
		/// different depth for that node, from being the root itself to three levels below it,
		/// walks up to the root and searches the root's name.
		/// </summary>
		private void CreateEntryPointPropertySearchQuery(StringBuilder queryBuilder)
		{
			if (queryBuilder.Length > 0)
			{
				queryBuilder.AppendLine(Union);
			}

			queryBuilder.Append(" SELECT T.[Id] AS Id, N'EntryPoint' AS TableName, N'PropertyName' AS ColumnName, H.[Name] AS Value, LEN(H.[Name]) AS Length");
			queryBuilder.Append(" FROM [Components].[EntryPoint] as T");
			queryBuilder.Append(" INNER JOIN [Components].[Hierarchy] as H on T.HierarchyId = H.Id AND T.LockingplanId = @LockingplanId AND H.ParentId is null");
			queryBuilder.Append(" WHERE CONTAINS(H.Name, @SearchTerm) ");

			// Plain UNION here removes duplicate rows among these branches, unlike the UNION ALL
			// placed between helpers.
			queryBuilder.Append(" union ");
			queryBuilder.Append(" SELECT T.[Id] AS Id, N'EntryPoint' AS TableName, N'PropertyName' AS ColumnName, H1.[Name] AS Value, LEN(H1.[Name]) AS Length");
			queryBuilder.Append(" FROM [Components].[EntryPoint] as T");
			queryBuilder.Append(" INNER JOIN [Components].[Hierarchy] as H on T.HierarchyId = H.Id AND T.LockingplanId = @LockingplanId ");
			queryBuilder.Append(" INNER JOIN [Components].[Hierarchy] as H1 on H.ParentId = H1.Id AND H1.ParentId is null");
			queryBuilder.Append(" WHERE CONTAINS(H1.Name, @SearchTerm) ");

			queryBuilder.Append(" union ");
			queryBuilder.Append(" SELECT T.[Id] AS Id, N'EntryPoint' AS TableName, N'PropertyName' AS ColumnName, H2.[Name] AS Value, LEN(H2.[Name]) AS Length");
			queryBuilder.Append(" FROM [Components].[EntryPoint] as T");
			queryBuilder.Append(" INNER JOIN [Components].[Hierarchy] as H on T.HierarchyId = H.Id AND T.LockingplanId = @LockingplanId ");
			queryBuilder.Append(" INNER JOIN [Components].[Hierarchy] as H1 on H.ParentId = H1.Id");
			queryBuilder.Append(" INNER JOIN [Components].[Hierarchy] as H2 on H1.ParentId = H2.Id AND H2.ParentId is null");
			queryBuilder.Append(" WHERE CONTAINS(H2.Name, @SearchTerm) ");

			queryBuilder.Append(" union ");
			queryBuilder.Append(" SELECT T.[Id] AS Id, N'EntryPoint' AS TableName, N'PropertyName' AS ColumnName, H3.[Name] AS Value, LEN(H3.[Name]) AS Length");
			queryBuilder.Append(" FROM [Components].[EntryPoint] as T");
			queryBuilder.Append(" INNER JOIN [Components].[Hierarchy] as H on T.HierarchyId = H.Id AND T.LockingplanId = @LockingplanId ");
			queryBuilder.Append(" INNER JOIN [Components].[Hierarchy] as H1 on H.ParentId = H1.Id");
			queryBuilder.Append(" INNER JOIN [Components].[Hierarchy] as H2 on H1.ParentId = H2.Id");
			queryBuilder.Append(" INNER JOIN [Components].[Hierarchy] as H3 on H2.ParentId = H3.Id AND H3.ParentId is null");
			queryBuilder.Append(" WHERE CONTAINS(H3.Name, @SearchTerm) ");
		}

		/// <summary>
		/// Building is the node one level below the root: the branches place it at the entry
		/// point's own node, its parent or its grandparent, and require the node above it to be the
		/// root. For an entry point on F in the chain R &gt; B &gt; F, the second branch joins H=F,
		/// H1=B, H2=R and searches B's name.
		/// </summary>
		private void CreateEntryPointBuildingSearchQuery(StringBuilder queryBuilder)
		{
			if (queryBuilder.Length > 0)
			{
				queryBuilder.AppendLine(Union);
			}

			queryBuilder.Append(" SELECT T.[Id] AS Id, N'EntryPoint' AS TableName, N'BuildingName' AS ColumnName, H.[Name] AS Value, LEN(H.[Name]) AS Length");
			queryBuilder.Append(" FROM [Components].[EntryPoint] as T");
			queryBuilder.Append(" INNER JOIN [Components].[Hierarchy] as H on T.HierarchyId = H.Id AND T.LockingplanId = @LockingplanId");
			queryBuilder.Append(" INNER JOIN [Components].[Hierarchy] as H1 on H.ParentId = H1.Id AND H1.ParentId is null");
			queryBuilder.Append(" WHERE CONTAINS(H.Name, @SearchTerm) ");

			queryBuilder.Append(" union ");
			queryBuilder.Append(" SELECT T.[Id] AS Id, N'EntryPoint' AS TableName, N'BuildingName' AS ColumnName, H1.[Name] AS Value, LEN(H1.[Name]) AS Length");
			queryBuilder.Append(" FROM [Components].[EntryPoint] as T");
			queryBuilder.Append(" INNER JOIN [Components].[Hierarchy] as H on T.HierarchyId = H.Id AND T.LockingplanId = @LockingplanId ");
			queryBuilder.Append(" INNER JOIN [Components].[Hierarchy] as H1 on H.ParentId = H1.Id");
			queryBuilder.Append(" INNER JOIN [Components].[Hierarchy] as H2 on H1.ParentId = H2.Id AND H2.ParentId is null");
			queryBuilder.Append(" WHERE CONTAINS(H1.Name, @SearchTerm) ");

			queryBuilder.Append(" union ");
			queryBuilder.Append(" SELECT T.[Id] AS Id, N'EntryPoint' AS TableName, N'BuildingName' AS ColumnName, H2.[Name] AS Value, LEN(H2.[Name]) AS Length");
			queryBuilder.Append(" FROM [Components].[EntryPoint] as T");
			queryBuilder.Append(" INNER JOIN [Components].[Hierarchy] as H on T.HierarchyId = H.Id AND T.LockingplanId = @LockingplanId ");
			queryBuilder.Append(" INNER JOIN [Components].[Hierarchy] as H1 on H.ParentId = H1.Id");
			queryBuilder.Append(" INNER JOIN [Components].[Hierarchy] as H2 on H1.ParentId = H2.Id");
			queryBuilder.Append(" INNER JOIN [Components].[Hierarchy] as H3 on H2.ParentId = H3.Id AND H3.ParentId is null");
			queryBuilder.Append(" WHERE CONTAINS(H2.Name, @SearchTerm) ");
		}

		/// <summary>
		/// Floor is the node two levels below the root, found at the entry point's own node or at
		/// its parent; for the chain R &gt; B &gt; F &gt; X with the entry point on X, the second
		/// branch searches F.
		/// </summary>
		private void CreateEntryPointFloorSearchQuery(StringBuilder queryBuilder)
		{
			if (queryBuilder.Length > 0)
			{
				queryBuilder.AppendLine(Union);
			}

			queryBuilder.Append(" SELECT T.[Id] AS Id, N'EntryPoint' AS TableName, N'FloorName' AS ColumnName, H.[Name] AS Value, LEN(H.[Name]) AS Length");
			queryBuilder.Append(" FROM [Components].[EntryPoint] as T");
			queryBuilder.Append(" INNER JOIN [Components].[Hierarchy] as H on T.HierarchyId = H.Id AND T.LockingplanId = @LockingplanId ");
			queryBuilder.Append(" INNER JOIN [Components].[Hierarchy] as H1 on H.ParentId = H1.Id");
			queryBuilder.Append(" INNER JOIN [Components].[Hierarchy] as H2 on H1.ParentId = H2.Id AND H2.ParentId is null");
			queryBuilder.Append(" WHERE CONTAINS(H.Name, @SearchTerm) ");

			queryBuilder.Append(" union ");
			queryBuilder.Append(" SELECT T.[Id] AS Id, N'EntryPoint' AS TableName, N'FloorName' AS ColumnName, H1.[Name] AS Value, LEN(H1.[Name]) AS Length");
			queryBuilder.Append(" FROM [Components].[EntryPoint] as T");
			queryBuilder.Append(" INNER JOIN [Components].[Hierarchy] as H on T.HierarchyId = H.Id AND T.LockingplanId = @LockingplanId ");
			queryBuilder.Append(" INNER JOIN [Components].[Hierarchy] as H1 on H.ParentId = H1.Id");
			queryBuilder.Append(" INNER JOIN [Components].[Hierarchy] as H2 on H1.ParentId = H2.Id");
			queryBuilder.Append(" INNER JOIN [Components].[Hierarchy] as H3 on H2.ParentId = H3.Id AND H3.ParentId is null");
			queryBuilder.Append(" WHERE CONTAINS(H1.Name, @SearchTerm) ");
		}

		/// <summary>
		/// Tenant company is matched only when the entry point's own node sits three levels below
		/// the root, and only that node's name is searched.
		/// </summary>
		private void CreateEntryPointTenantCompanySearchQuery(StringBuilder queryBuilder)
		{
			if (queryBuilder.Length > 0)
			{
				queryBuilder.AppendLine(Union);
			}

			queryBuilder.Append(" SELECT T.[Id] AS Id, N'EntryPoint' AS TableName, N'TenantCompany' AS ColumnName, H.[Name] AS Value, LEN(H.[Name]) AS Length");
			queryBuilder.Append(" FROM [Components].[EntryPoint] as T");
			queryBuilder.Append(" INNER JOIN [Components].[Hierarchy] as H on T.HierarchyId = H.Id AND T.LockingplanId = @LockingplanId");
			queryBuilder.Append(" INNER JOIN [Components].[Hierarchy] as H2 on H.ParentId = H2.Id");
			queryBuilder.Append(" INNER JOIN [Components].[Hierarchy] as H3 on H2.ParentId = H3.Id");
			queryBuilder.Append(" INNER JOIN [Components].[Hierarchy] as H4 on H3.ParentId = H4.Id AND H4.ParentId is null");
			queryBuilder.Append(" WHERE CONTAINS(H.Name, @SearchTerm) ");
		}

		/// <summary>
		/// Linked-table branch whose TableName is raw SQL; used for components so each hit is
		/// labelled ElectronicComponent or MechanicalComponent.
		/// </summary>
		private void CreateSearchLinkedSpecialTableSql(StringBuilder querybuilder, string schema, string table, string column, string linkedSchema, string linkedTable, string linkedColumn, string linkCondition,
			string tableNameSql, bool filterLockingplan = false, string lockingplanFilterSql = null)
		{
			if (querybuilder.Length > 0)
			{
				querybuilder.AppendLine(Union);
			}
			querybuilder.AppendFormat(" SELECT T.[Id] AS Id, {0} AS TableName, N'{1}' AS ColumnName, LT.[{2}] AS Value, LEN(LT.[{2}]) AS Length ", tableNameSql, column, linkedColumn);
			querybuilder.AppendFormat(" FROM [{0}].[{1}] AS T INNER JOIN [{2}].[{3}] AS LT ON {4} ", schema, table, linkedSchema, linkedTable, linkCondition);
			querybuilder.AppendFormat(" WHERE CONTAINS(LT.[{0}], @SearchTerm) ", linkedColumn);
			AppendFilterLockingplanSql(querybuilder, filterLockingplan, lockingplanFilterSql);
		}

		/// <summary>
		/// Searches a numeric column by its text form: both sides are cast to varchar and compared
		/// with LIKE, so the term's digits may appear anywhere in the stored number. The display
		/// label and the stored column name are separate arguments.
		/// </summary>
		private void CreateSearchNumberSql(StringBuilder querybuilder, string schema, string table, string column, string dbColumn, bool filterLockingplan = false, string lockingplanFilterSql = null)
		{
			if (querybuilder.Length > 0)
			{
				querybuilder.AppendLine(Union);
			}
			querybuilder.AppendFormat(" SELECT T.[Id] AS Id, N'{0}' AS TableName, N'{1}' AS ColumnName, CAST(T.[{2}] AS nvarchar(50)) AS Value, LEN(CAST(T.[{2}] AS nvarchar(50))) AS Length ", table, column, dbColumn);
			querybuilder.AppendFormat(" FROM [{0}].[{1}] AS T ", schema, table);
			querybuilder.AppendFormat(" WHERE CAST(T.[{0}] AS varchar(50)) LIKE '%' + CAST(@SearchNumber AS varchar(50))+ '%' ", dbColumn);
			AppendFilterLockingplanSql(querybuilder, filterLockingplan, lockingplanFilterSql);
		}

		private void CreateSearchEnumSql(StringBuilder querybuilder, string schema, string table, string column, string idColumn, int count, bool filterLockingplan = false, string lockingplanFilterSql = null)
		{
			if (count > 0)
			{
				if (querybuilder.Length > 0)
				{
					querybuilder.AppendLine(Union);
				}
				querybuilder.AppendFormat(" SELECT T.[Id] AS Id, N'{0}' AS TableName, N'{1}' AS ColumnName, CASE T.[{2}] ", table, column, idColumn);
				// Numbering starts at 1 to match the names CreateMultiNumberParameters gives.
				for (var setindex = 0; setindex < count; setindex++)
				{
					querybuilder.AppendFormat(" WHEN @{0}Id{1} THEN @{0}Value{1} ", column, setindex + 1);
				}
				querybuilder.Append(" END AS Value, ");
				querybuilder.AppendFormat(" CASE T.[{0}] ", idColumn);
				for (var setindex = 0; setindex < count; setindex++)
				{
					querybuilder.AppendFormat(" WHEN @{0}Id{1} THEN LEN(@{0}Value{1}) ", column, setindex + 1);
				}
				querybuilder.Append(" END AS Length");
				querybuilder.AppendFormat(" FROM [{0}].[{1}] AS T ", schema, table);
				querybuilder.AppendFormat(" WHERE T.[{0}] IN ( ", idColumn);
				for (var setindex = 0; setindex < count; ++setindex)
				{
					if (setindex != 0)
					{
						querybuilder.Append(", ");
					}
					querybuilder.AppendFormat(CultureInfo.InvariantCulture, "@{0}Id{1}", column, setindex + 1);
				}
				querybuilder.Append(" ) ");
				AppendFilterLockingplanSql(querybuilder, filterLockingplan, lockingplanFilterSql);
			}
		}

		/// <summary>
		/// The flag takes precedence, so when it is true the caller's filter text is ignored; with
		/// neither, no condition is added. Every branch already ends in a WHERE clause, so the
		/// filter is joined with AND.
		/// </summary>
		private void AppendFilterLockingplanSql(StringBuilder querybuilder, bool filterLockingplan, string lockingplanFilterSql)
		{
			if (filterLockingplan)
			{
				querybuilder.Append(" AND T.LockingplanId = @LockingplanId ");
			}
			else if (!string.IsNullOrEmpty(lockingplanFilterSql))
			{
				querybuilder.Append(" AND ");
				querybuilder.Append(lockingplanFilterSql);
			}
		}

		/// <summary>
		/// Builds two parameters per entry, NameIdN as int and NameValueN as NVARCHAR(4000), with N
		/// counting from 1 in enumeration order, so three entries give six parameters ending in Id3
		/// and Value3. Only the count must agree with the SQL; which id gets which number does not
		/// matter because each Id is paired with its own Value.
		/// </summary>
		private static List<SqlParameter> CreateMultiNumberParameters(string name, IDictionary<int, string> items)
		{
			var parameters = new List<SqlParameter>(items.Count * 2);
			var index = 1;
			foreach (var item in items)
			{
				var paramCylinderModelId = new SqlParameter(string.Format(CultureInfo.InvariantCulture, "{0}Id{1}", name, index), SqlDbType.Int) { Value = item.Key };
				parameters.Add(paramCylinderModelId);

				var paramCylinderModelText = new SqlParameter(string.Format(CultureInfo.InvariantCulture, "{0}Value{1}", name, index), SqlDbType.NVarChar, 4000) { Value = item.Value };
				parameters.Add(paramCylinderModelText);

				index++;
			}
			return parameters;
		}

		/// <summary>
		/// Trims before parsing, so " 42 " gives 42; terms that are not integers, or that do not
		/// fit in an int such as "99999999999", give null.
		/// </summary>
		private static int? GetSearchId(string stringValue)
		{
			if (string.IsNullOrEmpty(stringValue))
			{
				return null;
			}

			int temp;
			return int.TryParse(stringValue.Trim(), out temp) ? (int?)temp : null;
		}

		/// <summary>
		/// Drops entries with empty raw names, localizes the rest, then keeps those whose localized
		/// text contains the whole term, ignoring case under the current culture. The term is
		/// neither trimmed nor split, so "cyl" matches a localized "Double cylinder" but "double
		/// cyl x" does not. Keys come from a dictionary and stay unique, so ToDictionary meets no
		/// duplicate.
		/// </summary>
		private static IDictionary<int, string> GetLocalizedMatchedItems(IDictionary<int, string> items, string searchterm, ResourceManager resourceManager)
		{
			return
				items
					.Where(i => !string.IsNullOrEmpty(i.Value))
					.Select(i => new KeyValuePair<int, string>(i.Key, resourceManager.LocalizeKeyCode(i.Value)))
					.Where(i => !string.IsNullOrEmpty(i.Value) && i.Value.IndexOf(searchterm, StringComparison.CurrentCultureIgnoreCase) >= 0)
					.ToDictionary(i => i.Key, i => i.Value);
		}

		/// <summary>
		/// Same filtering for managers that return a read-only dictionary; the overload is picked
		/// by the type the manager method returns.
		/// </summary>
		private static IDictionary<int, string> GetLocalizedMatchedItems(IReadOnlyDictionary<int, string> items, string searchterm, ResourceManager resourceManager)
		{
			return
				items
					.Where(i => !string.IsNullOrEmpty(i.Value))
					.Select(i => new KeyValuePair<int, string>(i.Key, resourceManager.LocalizeKeyCode(i.Value)))
					.Where(i => !string.IsNullOrEmpty(i.Value) && i.Value.IndexOf(searchterm, StringComparison.CurrentCultureIgnoreCase) >= 0)
					.ToDictionary(i => i.Key, i => i.Value);
		}

		#endregion
	}
}
