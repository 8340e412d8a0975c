/*
 * Narrows IStandardUseElectronicMedium by type alone, with no members of its own.
 */
namespace ObroRio.EasyAccess.Data.Model.Media
{
    public interface IStandardFocusElectronicMedium : IStandardUseElectronicMedium
    {
    }
}
