using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.TimeProfiles.Validators;
using ObroRio.EasyAccess.Data.Model.TimeProfiles;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.TimeProfiles.StandardAndFocus
{
    /// <summary>
    /// The members callers use of <see cref="StandardAndFocusComponentTimeProfileRepository"/>.
    /// </summary>
    public interface IStandardAndFocusComponentTimeProfileRepository : IComponentTimeProfileRepository
    {

    }
}
