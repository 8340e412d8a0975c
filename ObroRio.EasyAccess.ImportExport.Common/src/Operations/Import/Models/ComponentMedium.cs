/*
 * Holds a medium code paired with a cylinder code.
 */
namespace ObroRio.EasyAccess.ImportExport.Common.Operations.Import.Models
{
    internal class ComponentMedium
    { 
        public int MediumCode { get; set; }

        public int CylinderCode { get; set; }
    }
}
