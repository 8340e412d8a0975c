/*
 * Exposes the resource type that holds a localized property's name.
 */
namespace ObroRio.EasyAccess.Data.Model.Localization
{
    public interface ILocalizedPropertyAttribute
    {
        System.Type PropertyNameResourceType { get; set; }
    }
}
