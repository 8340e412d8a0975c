/*
 * Flat read model of an electronic medium with its code, designation, assigned person, group,
 * management status and depot, identified through IEntity<int> by Id.
 */
namespace ObroRio.EasyAccess.Data.ReadStore.Components;
using Model;

public class ElectronicMediumDetailsItem : IEntity<int>
{
    public int Id { get; set; }

    public int? MediumCode { get; set; }

    public string DesignationCode { get; set; }

    public string DesignationName { get; set; }

    public string PersonFirstName { get; set; }

    public string PersonLastName { get; set; }

    public string PersonGroup { get; set; }

    public string ManagementStatus { get; set; }
   
    /// <summary>
    /// Numeric partner of ManagementStatus; it is not nullable, so it is zero when unset.
    /// </summary>
    public int ManagementStatusId { get; set; }
   
    public string DepotName { get; set; }
   
    public string DepotPlace { get; set; }
}
