/*
 * Phone numbers stored as a complex type inside the owning entity. Home, work, mobile and fax each
 * accept at most 24 characters. LocalizedMaxLength takes the property names for its validation
 * messages from the PhoneInfo resource type.
 */
namespace ObroRio.EasyAccess.Data.Model.Common
{
    using ObroRio.EasyAccess.Data.Model.Localization;
    using System.ComponentModel.DataAnnotations.Schema;

    [ComplexType]
    public class PhoneInfo
    {
        [LocalizedMaxLength(24, PropertyNameResourceType = typeof(ObroRio.EasyAccess.Common.Localization.Model.PhoneInfo.PropertyNames))]
        public string Home { get; set; }
        
        [LocalizedMaxLength(24, PropertyNameResourceType = typeof(ObroRio.EasyAccess.Common.Localization.Model.PhoneInfo.PropertyNames))]
        public string Work { get; set; }

        [LocalizedMaxLength(24, PropertyNameResourceType = typeof(ObroRio.EasyAccess.Common.Localization.Model.PhoneInfo.PropertyNames))]
        public string Mobile { get; set; }
        
        [LocalizedMaxLength(24, PropertyNameResourceType = typeof(ObroRio.EasyAccess.Common.Localization.Model.PhoneInfo.PropertyNames))]
        public string Fax { get; set; }
    }
}
