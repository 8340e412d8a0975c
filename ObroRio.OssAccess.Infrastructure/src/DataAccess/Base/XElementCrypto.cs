/*
 * Loads encrypted XML into an XElement by sending both Load overloads through one shared,
 * field-less FileCryptoBase subclass.
 */
using System.Xml.Linq;
using ObroRio.Common.Cryptography;

namespace ObroRio.OssAccess.Infrastructure.DataAccess.Base;

public class XElementCrypto : IElementCrypto
{
	private static readonly XElementFileCrypto Crypto = new XElementFileCrypto();

	public XElement Load(string filePathName)
	{
		return Crypto.Load(filePathName);
	}

	public XElement Load(Stream input)
	{
		return Crypto.Load(input);
	}

	private class XElementFileCrypto : FileCryptoBase<XElement>
	{
		protected override XElement LoadDecrypted(Stream input)
		{
			// Disposing the reader also closes the decrypting stream it was given.
			using (StreamReader reader = new StreamReader(input))
			{
				return XElement.Load(reader);
			}
		}
	}
}
