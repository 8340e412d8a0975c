using System.Collections.Generic;
using System.Linq;

using ObroRio.EasyAccess.Data.Model;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories
{
    /// <summary>
    /// Defines methods that can be used to request and modify data of <see cref="LocalizationKeyCodeTable"/> inherited entities.
    /// </summary>
    /// <typeparam name="T">The type of the <see cref="LocalizationKeyCodeTable"/> inherited entity.</typeparam>
    public interface ILocalizationKeyCodeTableRepository<out T> where T : LocalizationKeyCodeTable
    {
        /// <summary>
        /// Gets all <see cref="LocalizationKeyCodeTable"/> inherited entities.
        /// </summary>
        IQueryable<T> All { get; }

        /// <summary>
        /// Returns a dictionary that uses the id of the entity as key and maps it to the corresponding name 
        /// value which is based on the name of the current UI culture.
        /// </summary>
        /// <returns>
        /// Returns a dictionary that uses the id of the entity as key and maps it to the corresponding name 
        /// value which is based on the name of the current UI culture.
        /// </returns>
        IDictionary<int, string> GetIdsAndNamesDictionary();
    }
}
