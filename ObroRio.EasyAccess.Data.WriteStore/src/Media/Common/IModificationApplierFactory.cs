/*
 * Factory contract that builds lookup tables from MediumModificationType to the applier handling
 * that kind of medium modification.
 */
namespace ObroRio.EasyAccess.Data.WriteStore.Media.Common
{
  using ObroRio.EasyAccess.Data.Model;
  using ObroRio.EasyAccess.Data.WriteStore.Media.Appliers;
  using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;
  using System.Collections.Generic;

  public interface IModificationApplierFactory
  {
    IDictionary<MediumModificationType, IMediumModificationApplier> CreateApplier();
    /// <summary>
    /// Same keys as CreateApplier, mapped to group appliers instead.
    /// </summary>
    IDictionary<MediumModificationType, IMediumGroupModificationApplier> CreateGroupApplier();
  }
}
