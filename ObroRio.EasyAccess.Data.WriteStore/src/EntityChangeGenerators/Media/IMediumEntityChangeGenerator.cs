/*
 * Contract for generating entity changes for many media at once from an array of modification
 * packages.
 */
namespace ObroRio.EasyAccess.Data.WriteStore.EntityChangeGenerators.Media
{
  using ObroRio.EasyAccess.Data.DataLayer.UnitOfWorks.Media;
  using ObroRio.EasyAccess.Data.WriteStore.Media.Mappers;
  using ObroRio.EasyAccess.Data.WriteStore.Modifications;
  using System;

  public interface IMediumEntityChangeGenerator
  {
    /// <summary>
    /// Takes the mapper that turns a MediumModificationType into a ChangeType, and returns nothing
    /// to the caller.
    /// </summary>
    void GenerateChanges(
      IMassEditUnitOfWork unitOfWork,
      IEntityModificationsPackage[] modificationPackages,
      IMediumModificationToChangeTypeMapper modificationChangeMapper,
      int lockingPlanId,
      string loginName,
      DateTime timeStamp);
  }
}
