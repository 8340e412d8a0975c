/*
 * Contract for applying one electronic component modification to that component through the
 * allowed-media unit of work.
 */
namespace ObroRio.EasyAccess.Data.WriteStore.Media.Appliers
{
  using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Components;
  using ObroRio.EasyAccess.Data.WriteStore.Modifications.Components;


  public interface IComponentModificationApplier
  {
    void ApplyModification(IAllowedMediaUnitOfWork unitOfWork, int electronicComponentId, IElectronicComponentModification modification);
  }
}
