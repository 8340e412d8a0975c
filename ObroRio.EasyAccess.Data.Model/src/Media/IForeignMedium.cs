/*
 * Groups the Foreign-prefixed fields of a medium, all kept as text, plus an int OrderNumber.
 * Unlike the other medium contracts it extends neither IMedium nor IEntity, so a type can
 * implement it on its own.
 */
namespace ObroRio.EasyAccess.Data.Model.Media
{
    public interface IForeignMedium
    {
        string ForeignMediumCode { get; set; }
        string ForeignDesignationCode {get;set;}
        string ForeignDesignationName {get;set;}
        string ForeignMediumKind {get;set;}
        string ForeignMediumType { get; set; }
        string ForeignMultiApplication {get;set;}
        string ForeignGroup {get;set;}
        string ForeignPhilosophy {get;set;}
        string ForeignMechanicalNumber {get;set;}
        string ForeignKeyType { get; set; }
        string ForeignSegmentSize { get; set; }
        int OrderNumber { get; set; }
    }

}
