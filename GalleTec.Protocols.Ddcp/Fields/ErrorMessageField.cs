/*
 * A device's error text, carried as UTF-8 by StringField.
 */
namespace GalleTec.Protocols.Ddcp.Fields
{
    public class ErrorMessageField : StringField
    {
        public ErrorMessageField(string value) : base(FieldType.ErrorMessage, value)
        {
        }
    }
}
