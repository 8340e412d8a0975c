/*
 * Groups the modifications for one entity with its id and a BigInteger timestamp.
 */
namespace ObroRio.EasyAccess.Data.WriteStore.Modifications
{
  using System.Collections.Generic;
  using System.Numerics;

  public interface IEntityModificationsPackage
  {
    int EntityId { get; }
    BigInteger Timestamp { get; }
    IEnumerable<IEntityModification> Changes { get; }
  }
}
