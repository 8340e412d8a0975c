using System.Data.SqlClient;
using ObroRio.EasyAccess.Common.Core;
using ObroRio.EasyAccess.Data.Model.Security;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Security
{
    /// <summary>
    /// The members callers use of <see cref="RoleRepository"/>.
    /// </summary>
    public interface IRoleRepository : ILocalizationKeyCodeTableRepository<Role>
    {

    }
}
