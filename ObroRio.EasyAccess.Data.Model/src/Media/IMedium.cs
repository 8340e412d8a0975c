/*
 * Defines what every medium carries inside a locking plan: amount, description, functional status,
 * person, designation, article, management status, medium type, group, coordinates and depot
 * place. Most related objects appear twice, once as a navigation property and once as an id. The
 * int? ids can hold no value, while DesignationId, ArticleId, MediumManagementStatusId and
 * MediumTypeId always hold a number.
 */
using ObroRio.EasyAccess.Data.Model.People;

namespace ObroRio.EasyAccess.Data.Model.Media
{
    public interface IMedium : IEntityWithLockingPlan<int>, IEntity<int>
    {
        int Amount { get; set; }
        string Description { get; set; }
        FunctionalStatus FunctionalStatus { get; set; }
        int? FunctionalStatusId { get; set; }
        Person Person { get; set; }
        int? PersonId { get; set; }
        /// <summary>
        /// Unlike PersonId, this id has no matching navigation property.
        /// </summary>
        int? OldPersonId { get; set; }
        Designation Designation { get; set; }
        int DesignationId { get; set; }
        string ArticleNumber { get; set; }
        ManufacturedArticle Article { get; set; }
        int ArticleId { get; set; }
        MediaManagementStatus MediumManagementStatus { get; set; }
        int MediumManagementStatusId { get; set; }
        MediumType MediumType { get; set; }
        int MediumTypeId { get; set; }
        string Group { get; set; }
        string Coordinates { get; set; }
        string DepotPlace { get; set; }
    }
}
