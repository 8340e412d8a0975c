/*
 * A device's serial number, carried as UTF-8 text by StringField.
 */
namespace GalleTec.Protocols.Ddcp.Fields
{
    public class SerialNumberField : StringField
    {
        public SerialNumberField(string value) : base(FieldType.SerialNumber, value)
        {
        }
    }
}
