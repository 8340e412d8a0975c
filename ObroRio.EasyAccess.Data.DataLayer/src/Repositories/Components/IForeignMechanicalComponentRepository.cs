using ObroRio.EasyAccess.Common.Core.Philosophy;
using ObroRio.EasyAccess.Data.DataLayer.Extensions;
using ObroRio.EasyAccess.Data.DataLayer.Repositories.Validation;
using ObroRio.EasyAccess.Data.Model.Components;
using Utility.Logging;
using System.Globalization;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories.Components
{
    /// <summary>
    /// The members callers use of <see cref="ForeignMechanicalComponentRepository"/>.
    /// </summary>
    public interface IForeignMechanicalComponentRepository : IMechanicalComponentRepository
    {

    }
}
