/*
 * Extends IEntityModification with a tag saying what kind of modification it is.
 */
namespace ObroRio.EasyAccess.Data.WriteStore.Modifications
{
  public interface ITypedEntityModification<out TModificationType> : IEntityModification
  {
    TModificationType ModificationType { get; }
  }
}
