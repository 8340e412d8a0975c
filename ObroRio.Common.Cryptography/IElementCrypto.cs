using System.IO;
using System.Xml.Linq;

namespace ObroRio.Common.Cryptography
{
    /// <summary>
    /// Reads an encrypted XML file and gives its decrypted root element.
    /// </summary>
    public interface IElementCrypto
    {
        XElement Load(string filePathName);

        XElement Load(Stream input);
    }
}
