/*
 * Address stored as a complex type inside its owning entity, with localized maximum lengths per
 * field. The two name fields allow 30 characters, the zip code allows 32 and the other fields
 * allow 128. HasValue is computed rather than stored, and it tells whether any part of the address
 * is filled in.
 */
namespace ObroRio.EasyAccess.Data.Model.Common
{
    using ObroRio.EasyAccess.Data.Model.Localization;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Linq;

    [ComplexType]
    public class Address
    {
        [LocalizedMaxLength(30, PropertyNameResourceType = typeof(ObroRio.EasyAccess.Common.Localization.Model.Address.PropertyNames))]
        public string Name { get; set; }
        
        [LocalizedMaxLength(30, PropertyNameResourceType = typeof(ObroRio.EasyAccess.Common.Localization.Model.Address.PropertyNames))]
        public string Name2 { get; set; }
        
        [LocalizedMaxLength(128, PropertyNameResourceType = typeof(ObroRio.EasyAccess.Common.Localization.Model.Address.PropertyNames))]
        public string City { get; set; }
        
        [LocalizedMaxLength(128, PropertyNameResourceType = typeof(ObroRio.EasyAccess.Common.Localization.Model.Address.PropertyNames))]
        public string Street { get; set; }
        
        [LocalizedMaxLength(128, PropertyNameResourceType = typeof(ObroRio.EasyAccess.Common.Localization.Model.Address.PropertyNames))]
        public string Street2 { get; set; }
        
        [LocalizedMaxLength(128, PropertyNameResourceType = typeof(ObroRio.EasyAccess.Common.Localization.Model.Address.PropertyNames))]
        public string Country { get; set; }
        
        [LocalizedMaxLength(32, PropertyNameResourceType = typeof(ObroRio.EasyAccess.Common.Localization.Model.Address.PropertyNames))]
        public string Zip { get; set; }

        [NotMapped]
        public bool HasValue
        {
            get
            {
                // Name counts only if it holds a non-whitespace character, but the other fields
                // count as soon as they are non-empty. So a Street of a single space makes
                // HasValue true, while a Name of a single space does not. Name2 is not checked, so
                // an address that has only Name2 set reports false.
                return !string.IsNullOrWhiteSpace(this.Name) ||
                    !string.IsNullOrEmpty(this.Street) ||
                    !string.IsNullOrEmpty(this.Street2) ||                    
                    !string.IsNullOrEmpty(this.City) ||
                    !string.IsNullOrEmpty(this.Zip) ||
                    !string.IsNullOrEmpty(this.Country);
            }
        }
    }
}
