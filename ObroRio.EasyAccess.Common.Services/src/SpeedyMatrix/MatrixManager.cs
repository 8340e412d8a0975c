/*
 * Builds a command line for an external matrix program from application configuration and
 * caller-chosen options, then launches that program as a hidden process. It also supplies the
 * fixed lists and entry-point groupings a caller uses to fill those options.
 * GetAllEntryPointSectors caches the entry points of the current locking plan in an instance field
 * and reduces them to distinct name groups up to a chosen depth. Such groups come back through
 * SpeedyMatrixOptions.SelectedPaginationValues, and GenerateSopArgument packs them into one
 * argument. ExportToSpeedyMatrix joins the connection arguments and the option arguments,
 * connection first, and does not wait for the program to finish.
 */
namespace ObroRio.EasyAccess.Common.Services.SpeedyMatrix
{
    using ObroRio.EasyAccess.Common.Core.Helpers;
    using ObroRio.EasyAccess.Data.DataLayer.Repositories.Matrix;
    using ObroRio.EasyAccess.Data.DataLayer.Resolvers;
    using ObroRio.EasyAccess.Data.Model;
    using ObroRio.EasyAccess.Data.Model.Components;
    using ObroRio.EasyAccess.Data.Model.Matrix;
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;

    public class MatrixManager : IMatrixManager
    {
        #region Data members

        private readonly IEntryPointsManager entryPointsManager;
        private readonly IMatrixRepository matrixRepository;

        /// <summary>
        /// Filled on first use by GetAllEntryPointSectors and replaced only when refresh is true.
        /// It is never cleared, so later calls keep the entry points of the locking plan that was
        /// current when it was loaded.
        /// </summary>
        private IList<EntryPoint> entryPoints;

        #endregion Data members

        #region Constructors

        public MatrixManager(IRepositoryFactory repositoryFactory, IEntryPointsManager entryPointsManager, IMatrixRepository matrixRepository)
        {
            this.RepositoryFactory = repositoryFactory;
            this.entryPointsManager = entryPointsManager;
            this.matrixRepository = matrixRepository;
        }

        #endregion Constructors

        #region Properties

        protected IRepositoryFactory RepositoryFactory { get; private set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Returns a new fixed array on each call and ignores refresh. Ids 1 to 4 match the
        /// PaginationLevel constants and the depths that GetAllEntryPointSectors and
        /// GenerateSopArgument compare against.
        /// </summary>
        public IEnumerable<PaginationLevel> GetAllPaginationLevels(bool refresh = false)
        {
            return new[]
            {
                new PaginationLevel() { Id = 1, LocKeyCode = "Property" },
                new PaginationLevel() { Id = 2, LocKeyCode = "Building" },
                new PaginationLevel() { Id = 3, LocKeyCode = "Floor" },
                new PaginationLevel() { Id = 4, LocKeyCode = "TenantCompany" },
            };
        }

        /// <summary>
        /// Returns a new fixed array on each call and ignores refresh. GetMatrixOptionsArguments
        /// writes the selected Id unchanged as /frt.
        /// </summary>
        public IEnumerable<PaperFormat> GetAllPaperFormats(bool refresh = false)
        {
            return new[]
            {
                new PaperFormat() { Id = 0, LocKeyCode = "A0" },
                new PaperFormat() { Id = 1, LocKeyCode = "A1" },
                new PaperFormat() { Id = 2, LocKeyCode = "A2" },
                new PaperFormat() { Id = 3, LocKeyCode = "A3" },
                new PaperFormat() { Id = 4, LocKeyCode = "A4" },
            };
        }

        public IEnumerable<EntryPointSector> GetAllEntryPointSectors(int level, bool refresh = false)
        {
            // A level below 1 returns an empty sequence without loading or refreshing the cached
            // entry points.
            if (level < 1)
            {
                return Enumerable.Empty<EntryPointSector>();
            }

            if (this.entryPoints == null || refresh)
            {
                this.entryPoints = this.entryPointsManager.GetEntryPointsForCurrentLockingPlan();
            }

            // Anonymous types compare by the values of all their properties, so Distinct merges
            // entry points whose names match down to the chosen depth. Names deeper than that
            // depth are set to null so they cannot split a group. Hierarchy indexes are
            // zero-based, so level 2 reads indexes 0 and 1. For example, at level 2 two entry
            // points in property P, building B, on floors 1 and 2 give the single sector {P, B,
            // null, null}.
            return this.entryPoints.Select(ep =>
                    new
                    {
                        PropertyName = HierarchyHelper.GetHierarchyNameAtLevel(ep, 0),
                        BuildingName = level >= 2 ? HierarchyHelper.GetHierarchyNameAtLevel(ep, 1) : null,
                        FloorName = level >= 3 ? HierarchyHelper.GetHierarchyNameAtLevel(ep, 2) : null,
                        TenantCompany = level >= 4 ? HierarchyHelper.GetHierarchyNameAtLevel(ep, 3) : null,
                    })
                    .Distinct()
                    .Select(s =>
                        new EntryPointSector
                        {
                            PropertyName = s.PropertyName,
                            BuildingName = s.BuildingName,
                            FloorName = s.FloorName,
                            TenantCompany = s.TenantCompany
                        })
                        .ToList();
        }

        public void ExportToSpeedyMatrix(SpeedyMatrixOptions options)
        {
            if (options == null)
            {
                throw new ArgumentNullException("options");
            }

            // A rooted setting is returned unchanged by Path.Combine; a relative one is resolved
            // against the application base directory. A missing setting is null, which makes
            // Path.Combine throw.
            string speedyMatrixProgramPath = ConfigurationManager.AppSettings["SpeedyMatrixPath"];
            speedyMatrixProgramPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, speedyMatrixProgramPath);

            // Note: make sure to always append connection arguments before matrix options arguments.
            this.ExecuteSpeedyMatrixProgram(
                speedyMatrixProgramPath,
                this.GetConnectionArguments() + this.GetMatrixOptionsArguments(options));
        }

        /// <summary>
        /// The query is deferred, so the filter runs against the repository only when the result is
        /// enumerated.
        /// </summary>
        public IEnumerable<Matrix> GetAllMatrices(int lockingPlanId)
        {
            return this.matrixRepository.All.Where(mx => mx.LockingplanId == lockingPlanId);
        }

        /// <summary>
        /// Executes the speedy matrix program.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="arguments">The arguments.</param>
        private void ExecuteSpeedyMatrixProgram(string path, string arguments)
        {
            // The returned Process is discarded, so the method returns at once and never sees the
            // exit code. A program file that does not exist surfaces as an exception from
            // Process.Start.
            Process.Start(new ProcessStartInfo
            {
                FileName = path,
                Arguments = arguments,
                WindowStyle = ProcessWindowStyle.Hidden,
                CreateNoWindow = true
            });
        }

        /// <summary>
        /// Gets the connection arguments.
        /// </summary>
        private string GetConnectionArguments()
        {
            var connectionSettings = ConfigurationManager.ConnectionStrings["GarveDexAccess"];
            // Throws if the GarveDexAccess connection string entry is missing, because
            // connectionSettings is then null.
            var builder = new System.Data.SqlClient.SqlConnectionStringBuilder(connectionSettings.ConnectionString);

            // Every token ends with a space, which lets ExportToSpeedyMatrix append the option
            // string directly after this one.
            var sb = new StringBuilder();
            sb.AppendFormat("/srv={0} ", builder.DataSource);
            sb.AppendFormat("/db={0} ", builder.InitialCatalog);
            // With integrated security only server, database and /am=0 are written. Otherwise
            // /am=1 is followed by the user and password taken from the connection string.
            if (builder.IntegratedSecurity)
            {
                sb.Append("/am=0 ");
            }
            else
            {
                sb.Append("/am=1 ");
                sb.AppendFormat("/usr={0} ", builder.UserID);
                sb.AppendFormat("/pw={0} ", builder.Password);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Gets the matrix options arguments.
        /// </summary>
        /// <param name="options">The options.</param>
        private string GetMatrixOptionsArguments(SpeedyMatrixOptions options)
        {
            var sb = new StringBuilder();
            // A trailing backslash is doubled so that it does not escape the closing quote.
            string outputPath = GetMatrixOutputPath();
            // For example, a temp path of C:\Temp\ is written as /out="C:\Temp\\".
            sb.AppendFormat("/out=\"{0}{1}\" ", outputPath, outputPath.EndsWith("\\") ? "\\" : string.Empty);
            sb.AppendFormat("/lp={0} ", options.LockingPlanNumber);
            // Each flag is written as the character 1 for true or 0 for false.
            sb.AppendFormat("/prv={0} ", options.ShouldShowPreview ? '1' : '0');
            sb.AppendFormat("/delep={0} ", options.ShouldRemoveEmptyPages ? '1' : '0');
            sb.AppendFormat("/prti={0} ", options.ShouldPrintCustomerObjectInfo ? '1' : '0');
            sb.AppendFormat("/pt={0} ", options.IsLockingPlan ? "rp" : "cp");

            if (options.IsLockingPlan)
            {
                // A null PaginationLevel becomes 0, which writes /opt=0 and leaves out /sop. Both
                // arguments are written only for locking plans.
                int paginationLevel = options.PaginationLevel == null ? 0 : options.PaginationLevel.Id;
                sb.AppendFormat(CultureInfo.InvariantCulture, "/opt={0} ", paginationLevel);
                if (paginationLevel > 0)
                {
                    // If SelectedPaginationValues is null, GenerateSopArgument returns an empty
                    // string and the argument is written as /sop="".
                    sb.AppendFormat(
                        "/sop=\"{0}\" ",
                        this.GenerateSopArgument(paginationLevel, options.SelectedPaginationValues));
                }
            }

            sb.AppendFormat("/repb={0} ", options.ShouldRemoveEmptyDesignations ? '1' : '0');
            // A null PaperFormat writes 0, the same value as the A0 entry.
            sb.AppendFormat(
                "/frt={0} ",
                options.PaperFormat == null ? "0" : options.PaperFormat.Id.ToString());

            return sb.ToString();
        }

        /// <summary>
        /// Gets the matrix output path.
        /// </summary>
        private string GetMatrixOutputPath()
        {
            return Path.GetTempPath();
        }

        /// <summary>
        /// Joins sectors with '#' and the names inside each sector with '$'. The level decides how
        /// many names each sector contributes, and a null or empty name is written as EMPTY. Every
        /// sector appends at least one non-empty token, so the length check puts '#' before every
        /// sector except the first. For example, level 3 with {P, B, F1} and {P, null, F2} gives
        /// "P$B$F1#P$EMPTY$F2". An empty collection gives an empty string.
        /// </summary>
        private string GenerateSopArgument(int level, IEnumerable<EntryPointSector> values)
        {
            if (values == null)
            {
                return string.Empty;
            }

            var sopArgument = new StringBuilder();
            foreach (var value in values)
            {
                if (sopArgument.Length != 0)
                {
                    // Concatenate multiple groups with #.
                    sopArgument.Append('#');
                }

                sopArgument.Append(string.IsNullOrEmpty(value.PropertyName) ? "EMPTY" : value.PropertyName);

                if (level >= 2)
                {
                    sopArgument.Append('$');
                    sopArgument.Append(string.IsNullOrEmpty(value.BuildingName) ? "EMPTY" : value.BuildingName);
                }

                if (level >= 3)
                {
                    sopArgument.Append('$');
                    sopArgument.Append(string.IsNullOrEmpty(value.FloorName) ? "EMPTY" : value.FloorName);
                }

                if (level >= 4)
                {
                    sopArgument.Append('$');
                    sopArgument.Append(string.IsNullOrEmpty(value.TenantCompany) ? "EMPTY" : value.TenantCompany);
                }
            }

            return sopArgument.ToString();
        }

        #endregion Methods
    }

    /// <summary>
    /// One group of hierarchy names produced by GetAllEntryPointSectors; names beyond the chosen
    /// level stay null.
    /// </summary>
    public class EntryPointSector
    {
        #region Properties

        public string PropertyName { get; set; }

        public string BuildingName { get; set; }

        public string FloorName { get; set; }

        public string TenantCompany { get; set; }

        #endregion Properties
    }

    /// <summary>
    /// The constants equal the Ids returned by GetAllPaginationLevels and the depths used when
    /// building sectors.
    /// </summary>
    public class PaginationLevel : LocalizationKeyCodeTable
    {
        public const int Property = 1;
        public const int Building = 2;
        public const int Floor = 3;
        public const int TenantCompany = 4;
    }

    /// <summary>
    /// The constants equal the Ids returned by GetAllPaperFormats, which are written unchanged as
    /// /frt.
    /// </summary>
    public class PaperFormat : LocalizationKeyCodeTable
    {
        public const int A0 = 0;
        public const int A1 = 1;
        public const int A2 = 2;
        public const int A3 = 3;
        public const int A4 = 4;
    }

    /// <summary>
    /// Input to ExportToSpeedyMatrix. PaginationLevel and SelectedPaginationValues are read only
    /// when IsLockingPlan is true.
    /// </summary>
    public class SpeedyMatrixOptions
    {
        #region Properties

        /// <summary>
        /// Written as given after /lp=; a null value leaves the argument empty.
        /// </summary>
        public string LockingPlanNumber { get; set; }

        public bool ShouldShowPreview { get; set; }

        public bool ShouldRemoveEmptyPages { get; set; }

        public bool ShouldPrintCustomerObjectInfo { get; set; }

        /// <summary>
        /// True if we want to generate a locking plan, false if we want to generate a print plan.
        /// </summary>
        public bool IsLockingPlan { get; set; }

        public bool ShouldRemoveEmptyDesignations { get; set; }

        /// <summary>
        /// Null means no pagination, which is written as /opt=0.
        /// </summary>
        public PaginationLevel PaginationLevel { get; set; }

        public ICollection<EntryPointSector> SelectedPaginationValues { get; set; }

        public PaperFormat PaperFormat { get; set; }

        #endregion Properties
    }
}
