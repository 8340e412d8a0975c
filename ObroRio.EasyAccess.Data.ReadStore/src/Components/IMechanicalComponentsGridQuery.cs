/*
 * Declares the reads behind the mechanical component grid: every row of a locking plan, one row by
 * id, and a component's unfinished job counts as an integer pair. It also declares the media
 * allowed for a mechanical component, each paired with a boolean.
 */
using System;
using System.Collections.Generic;
using ObroRio.EasyAccess.Data.DataLayer.Repositories;
using ObroRio.EasyAccess.Data.Model.Components;
using ObroRio.EasyAccess.Data.Model.Licensing;
using ObroRio.EasyAccess.Data.Model.Media;

namespace ObroRio.EasyAccess.Data.ReadStore.Components
{
    public interface IMechanicalComponentsGridQuery
    {
        IEnumerable<MechanicalComponentGridRowItem> GetAllMechanicalComponents(int lockingPlanId);
        MechanicalComponentGridRowItem GetMechanicalComponentWithId(int mechanicalComponentId);
        Tuple<int, int> GetUnfinishedJobsCount(int componentId);
        IEnumerable<Tuple<Medium, bool>> GetAllowedMediaForMechanicalComponent(int mechanicalComponentId, int lockingPlanId);
    }
}
