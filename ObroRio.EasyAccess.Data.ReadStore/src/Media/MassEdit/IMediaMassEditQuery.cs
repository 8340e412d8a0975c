/*
 * Declares a locking plan's media of type TMedium and its electronic components; the out keyword
 * makes TMedium covariant.
 */
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit
{
    public interface IMediaMassEditQuery<out TMedium> where TMedium : ElectronicMedium
    {
        IEnumerable<TMedium> GetAllMedia(int lockingPlanId);
        IEnumerable<ElectronicComponent> GetAllComponents(int lockingPlanId);
    }
}
