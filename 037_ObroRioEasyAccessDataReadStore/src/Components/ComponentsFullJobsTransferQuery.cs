namespace ObroRio.EasyAccess.Data.ReadStore.Components;

using DataLayer.Repositories;
using Model.Components;

/// <summary>
/// Holds only a unit-of-work factory. Each query should open and dispose its own unit of work.
/// </summary>
public class ComponentsFullJobsTransferQuery : IComponentsFullJobsTransferQuery
{
    private readonly IUnitOfWorkFactory uowFactory;

    public ComponentsFullJobsTransferQuery(IUnitOfWorkFactory uowFactory)
    {
        this.uowFactory = uowFactory;
    }
}
