using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace ox.SpeedyMatrix.Print
{
    /// <summary>
    /// Reads a locking plan from the EasyAccess database named in the settings into the '|' separated lines that
    /// the print lays out. Rows are the plan's designations "Id|SequentialNumber|Code|Name". Columns are
    /// "Id|key|text": the concept positions for a concept plan; for a room plan the entry points in their order,
    /// with a CHANGEBUILDING or CHANGEFLOOR column where the building or floor changes. Matrix entries are
    /// "rowID|colID": a designation opens a concept position, and in a room plan every entry point whose
    /// mechanical component has that position. The system information is "number|name|system|planning type|
    /// planning description|numbered keys|philosophy|date"; object (plan) and debitor (partner) are their
    /// address lines. An empty list is handed on as null.
    /// </summary>
    public class ZALVIMEXData
    {
        // Translation keys of the print for the MediaPhilosophy ids 1 to 6.
        private static readonly string[] Philosophies = { "", "Vision Standard", "Vision Focus", "Easy Standard", "Easy Focus", "Easy FocusPro SMALL", "Easy FocusPro BIG" };

        private const string PlanSql = @"SELECT lp.Id, lp.LockingplanNumber, lp.Address_Name, ISNULL(ms.LocKeyCode, lp.ForeignSystem),
    ISNULL(pt.LocKeyCode, lp.ForeignPlanningType), lp.PlanningDescription,
    CASE WHEN EXISTS (SELECT 1 FROM [Media].[Designation] d WHERE d.LockingplanId = lp.Id AND d.SequentialNumber > 0) THEN 'True' ELSE 'False' END,
    lp.PhilosophyId, ph.LocKeyCode, CAST(ISNULL(lp.OrderDate, lp.Created) AS date),
    lp.Address_Name, lp.Address_Name2, lp.Address_Street, lp.Address_Street2, lp.Address_Zip, lp.Address_City, lp.Address_Country,
    lp.PartnerAddress_Name, lp.PartnerAddress_Name2, lp.PartnerAddress_Street, lp.PartnerAddress_Street2, lp.PartnerAddress_Zip,
    lp.PartnerAddress_City, lp.PartnerAddress_Country
FROM [Sites].[Lockingplan] lp
LEFT JOIN [Sites].[MechanicalSystemCodeList] ms ON ms.Id = lp.SystemId
LEFT JOIN [Sites].[PlanningTypeCodeList] pt ON pt.Id = lp.PlanningTypeId
JOIN [Sites].[MediaPhilosophyCodeList] ph ON ph.Id = lp.PhilosophyId
WHERE lp.LockingplanNumber = @Plan";

        private const string DesignationSql = "SELECT Id, SequentialNumber, Code, Name FROM [Media].[Designation] WHERE LockingplanId = @Plan ORDER BY SequentialNumber, Code";
        private const string ConceptPositionSql = "SELECT Id, [Order], Position FROM [Components].[ConceptPosition] WHERE LockingplanId = @Plan ORDER BY [Order]";
        private const string ConceptMatrixSql = "SELECT DesignationId, PositionId FROM [Components].[Matrix] WHERE LockingplanId = @Plan ORDER BY DesignationId, PositionId";
        private const string HierarchySql = "SELECT Id, Name, ParentId FROM [Components].[Hierarchy] WHERE LockingplanId = @Plan";
        private const string EntryPointSql = "SELECT Id, HierarchyId, DoorNumber, RoomName FROM [Components].[EntryPoint] WHERE LockingplanId = @Plan ORDER BY OrderNumber";
        private const string RoomMatrixSql = @"SELECT m.DesignationId, ep.Id FROM [Components].[Matrix] m
JOIN [Components].[MechanicalComponent] mc ON mc.ConceptPositionId = m.PositionId
JOIN [Components].[EntryPoint] ep ON ep.MechanicalComponentId = mc.Id
WHERE m.LockingplanId = @Plan ORDER BY m.DesignationId, ep.Id";

        private readonly ZALVIMEXSettings poSettings;
        private readonly ZALVIMEXFilters poFilters;

        public ZALVIMEXData(ZALVIMEXSettings cSettings, ZALVIMEXFilters cFilters)
        {
            poSettings = cSettings;
            poFilters = cFilters;
        }

        /// <summary>
        /// Reads the plan of poSettings.PlanType. Designations that open nothing printed are left out when
        /// RemoveEmptyPaginationBezeichnung is set. A database error or an unknown plan number sets bError and
        /// sErrorDesc. The database holds no language, so sLanguageCode stays as it is (German labels). The
        /// per-page cell counts are not needed to read the plan.
        /// </summary>
        public void getDataConcept(ref string[] aRows, ref string[] aCols, ref string[] aRowIDs, ref string[] aColIDs,
            ref string[] aMatrix, ref string sDebitor, ref string sObject, ref string sSystemInformation,
            ref string sLanguageCode, ref bool bError, ref string sErrorDesc, int iNbrCols, int iNbrRows)
        {
            try
            {
                var builder = new SqlConnectionStringBuilder
                {
                    DataSource = poSettings.EAServer,
                    InitialCatalog = poSettings.EADatabase,
                    IntegratedSecurity = poSettings.EAAuth == ZALVIMEXSettings.eAuthentication.Windows
                };
                if (!builder.IntegratedSecurity)
                {
                    builder.UserID = poSettings.EAUser;
                    builder.Password = poSettings.EAPassword;
                }

                using (var connection = new SqlConnection(builder.ConnectionString))
                {
                    connection.Open();
                    string[] plan = Read(connection, PlanSql, poSettings.PlanNumber).FirstOrDefault();
                    if (plan == null)
                    {
                        bError = true;
                        sErrorDesc = "Schliessplan " + poSettings.PlanNumber + " nicht gefunden";
                        return;
                    }

                    int planId = int.Parse(plan[0]);
                    int philosophyId = int.Parse(plan[7]);
                    sSystemInformation = string.Join("|", plan[1], plan[2], plan[3], plan[4], plan[5], plan[6],
                        philosophyId < Philosophies.Length ? Philosophies[philosophyId] : plan[8], plan[9]);
                    sObject = Address(plan, 10);
                    sDebitor = Address(plan, 17);

                    var rows = Read(connection, DesignationSql, planId);
                    bool room = poSettings.PlanType == ZALVIMEXSettings.ePlanType.Room;
                    var cols = room ? RoomColumns(connection, planId) : Read(connection, ConceptPositionSql, planId);
                    var colIDs = new HashSet<string>(cols.Select(c => c[0]));
                    var matrix = Read(connection, room ? RoomMatrixSql : ConceptMatrixSql, planId).Where(m => colIDs.Contains(m[1])).ToList();
                    if (poFilters.RemoveEmptyPaginationBezeichnung != 0)
                    {
                        var marked = new HashSet<string>(matrix.Select(m => m[0]));
                        rows = rows.Where(r => marked.Contains(r[0])).ToList();
                    }

                    aRows = Lines(rows, string.Join);
                    aRowIDs = Lines(rows, (s, r) => r[0]);
                    aCols = Lines(cols, string.Join);
                    aColIDs = Lines(cols, (s, c) => c[0]);
                    aMatrix = Lines(matrix, string.Join);
                }
            }
            catch (SqlException ex)
            {
                bError = true;
                sErrorDesc = ex.Message;
            }
        }

        /// <summary>
        /// The entry points of the plan. With the filter type of an outline (ftAlle_Zylinder_einer_Gliederung)
        /// and a pagination level, only those whose hierarchy names down to that level are one of the selected
        /// groups: "Property$Building#..." with EMPTY for a missing name.
        /// </summary>
        private List<string[]> RoomColumns(SqlConnection connection, int planId)
        {
            var hierarchy = Read(connection, HierarchySql, planId).ToDictionary(h => h[0]);
            int level = poFilters.FilterType == ZALVIMEXFilters.ENFilterType.ftAlle_Zylinder_einer_Gliederung ? (int)poFilters.OutlinePagination : 0;
            var selected = new HashSet<string>((poFilters.SelectedOutlinePagination ?? "").Split('#'));
            var cols = new List<string[]>();
            string building = null, floor = null;
            foreach (var entryPoint in Read(connection, EntryPointSql, planId))
            {
                // Names from the property (level 0) down to the tenant (level 3), "" where the hierarchy ends.
                var path = new List<string>();
                for (string id = entryPoint[1]; hierarchy.ContainsKey(id); id = hierarchy[id][2])
                {
                    path.Insert(0, hierarchy[id][1]);
                }

                path.AddRange(Enumerable.Repeat("", 4));
                if (level > 0 && !selected.Contains(string.Join("$", path.Take(level).Select(n => n == "" ? "EMPTY" : n))))
                {
                    continue;
                }

                if (path[1] != building)
                {
                    building = path[1];
                    floor = null;
                    if (building != "") cols.Add(new[] { "", "CHANGEBUILDING", building });
                }

                if (path[2] != floor)
                {
                    floor = path[2];
                    if (floor != "") cols.Add(new[] { "", "CHANGEFLOOR", floor });
                }

                cols.Add(new[] { entryPoint[0], entryPoint[2], (entryPoint[2] + " " + entryPoint[3]).Trim() });
            }

            return cols;
        }

        /// <summary>Runs a query with one parameter @Plan; every field comes back as text ("" for NULL).</summary>
        private static List<string[]> Read(SqlConnection connection, string sql, object plan)
        {
            var result = new List<string[]>();
            using (var command = new SqlCommand(sql, connection))
            {
                command.Parameters.AddWithValue("@Plan", plan);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        result.Add(Enumerable.Range(0, reader.FieldCount)
                            .Select(i => reader[i] is DateTime date ? date.ToShortDateString() : Convert.ToString(reader[i])).ToArray());
                    }
                }
            }

            return result;
        }

        private static string Address(string[] fields, int start)
        {
            return string.Join("|", fields[start], fields[start + 1], fields[start + 2], fields[start + 3],
                (fields[start + 4] + " " + fields[start + 5]).Trim(), fields[start + 6]);
        }

        private static string[] Lines(List<string[]> list, Func<string, string[], string> line)
        {
            return list.Count == 0 ? null : list.Select(fields => line("|", fields)).ToArray();
        }
    }
}
