/*
 * Declares one generic query that returns a locking plan's media of type TMedium, limited to
 * StandardUseElectronicMedium subtypes, as prepare items.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.ReadStore.Media
{
    public interface IMediaFullJobsPrepareQuery
    {
        IEnumerable<MediaFullJobsPrepareItem> GetAllElectronicMedia<TMedium>(int lockingPlanId) where TMedium : StandardUseElectronicMedium;
    }
}
