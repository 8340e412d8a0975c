/*
 * Contract that converts a MediumModificationType into the ChangeType used for generated entity
 * changes.
 */
namespace ObroRio.EasyAccess.Data.WriteStore.Media.Mappers
{
  using ObroRio.EasyAccess.Data.Model.Jobs.Helpers;
  using ObroRio.EasyAccess.Data.WriteStore.Modifications.Media;

  public interface IMediumModificationToChangeTypeMapper
  {
    ChangeType MapToChangeType(MediumModificationType modificationType);
  }
}
