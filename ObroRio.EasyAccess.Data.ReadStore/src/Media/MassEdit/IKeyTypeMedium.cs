/*
 * Marks a medium model that carries an optional key type id.
 */
namespace ObroRio.EasyAccess.Data.ReadStore.Media.MassEdit
{
    public interface IKeyTypeMedium
    {
        int? KeyTypeId { get; set; }
    }
}
