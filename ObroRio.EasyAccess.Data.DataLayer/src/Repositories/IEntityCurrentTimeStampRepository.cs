/*
 * Declares a lookup that returns an entity's current timestamp bytes by its integer id.
 */
using System.Data.Entity;

using ObroRio.EasyAccess.Data.Model;

namespace ObroRio.EasyAccess.Data.DataLayer.Repositories
{
    public interface IEntityCurrentTimeStampRepository
    {
        byte[] GetEntityCurrentTimeStamp(int entityId);
    }
}
