using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.TimeProfiles.Validators;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.TimeProfiles.FocusPro
{
    /// <summary>
    /// The members callers use of <see cref="FocusProComponentTimeProfileRepository"/>.
    /// </summary>
    public interface IFocusProComponentTimeProfileRepository : IComponentTimeProfileRepository
    {

    }
}
