/*
 * Holds an application identifier and a key as strings, and ToString joins them as one text
 * separated by a colon.
 */
namespace GalleTec.Protocols.SepProtocol.Peripheral.Telegrams.Data
{
    public class DesfireIdentifier
    {
        public DesfireIdentifier()
        {
            
        }

        public string Aid { get; set; }

        public string Key { get; set; }

        public override string ToString()
        {
            return $"{Aid}:{Key}";
        }
    }
}
