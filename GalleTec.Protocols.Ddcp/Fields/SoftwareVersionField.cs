/*
 * A device's software version text, carried as UTF-8 by StringField.
 */
namespace GalleTec.Protocols.Ddcp.Fields
{
    public class SoftwareVersionField : StringField
    {
        public SoftwareVersionField(string value) : base(FieldType.SoftwareVersion, value)
        {
        }
    }
}
