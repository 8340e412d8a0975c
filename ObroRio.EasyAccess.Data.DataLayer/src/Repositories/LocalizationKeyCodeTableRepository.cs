namespace ObroRio.EasyAccess.Data.DataLayer.Repositories
{
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;

    using ObroRio.EasyAccess.Data.Model;

    using Utility.Logging;

    /// <summary>
    /// Local representation for Localization key. Code table naming convention: tables have
    /// integer primary key and localizaton_key_code column. The code table name move in
    /// localization_keys to form "localization.key.{locKeyCode}" locKey.
    /// </summary>
    /// <typeparam name="T">Type on which this code table is mapped.</typeparam>
    public abstract class LocalizationKeyCodeTableRepository<T> : Repository<T, int>, ILocalizationKeyCodeTableRepository<T> where T : LocalizationKeyCodeTable
    {
        #region CONSTRUCTORS

        protected LocalizationKeyCodeTableRepository(IUnitOfWork unitOfWork, ILogger logger) : base(unitOfWork, logger)
        {
        }

        /// <inheritdoc />
        public IDictionary<int, string> GetIdsAndNamesDictionary()
        {
            // AsNoTracking keeps these read-only rows out of the context's change tracker. The
            // dictionary is keyed by primary key, so duplicate keys cannot occur.
            return GetDataSet().AsNoTracking().ToDictionary(fs => fs.Id, fs => fs.LocKeyCode);
        }

        #endregion
    }
}
