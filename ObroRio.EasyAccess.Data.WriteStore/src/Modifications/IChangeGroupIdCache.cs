/*
 * Contract that hands out a change group id Guid for a given ChangeType.
 */
namespace ObroRio.EasyAccess.Data.WriteStore.Modifications
{
  using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
  using System;

  public interface IChangeGroupIdCache
  {
    Guid GenerateChangeGroupId(ChangeType changeType);
  }
}
