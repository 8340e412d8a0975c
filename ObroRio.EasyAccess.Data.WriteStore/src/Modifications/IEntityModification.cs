/*
 * Minimal modification contract exposing the untyped before and after values of one change.
 */
namespace ObroRio.EasyAccess.Data.WriteStore.Modifications
{
  public interface IEntityModification
  {
    object ModifiedValue { get; }
    object OriginalValue { get; }
  }
}
