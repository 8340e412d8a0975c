/*
 * Decrypts a file made of an RSA-wrapped AES key, its IV and AES-CBC ciphertext, and hands the
 * plaintext stream to a subclass parser. Load by path opens the file and passes it to Load by
 * stream. That overload reads the header and unwraps the key with the application certificate's
 * private key. It then gives a decrypting CryptoStream to LoadDecrypted.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using ObroRio.Common.Cryptography;
using ObroRio.OssAccess.Core.Extensions;
using ObroRio.OssAccess.Domain.Models;

namespace ObroRio.OssAccess.Infrastructure.DataAccess.Base;

public abstract class FileCryptoBase<T>
{
	protected abstract T LoadDecrypted(Stream input);

	public T Load(string filePathName)
	{
		using (FileStream input = new FileStream(filePathName, FileMode.Open))
		{
			return Load(input);
		}
	}

	public T Load(Stream input)
	{
		using (Aes ssCrypto = Aes.Create())
		{
			ssCrypto.Mode = CipherMode.CBC;
			ssCrypto.Padding = PaddingMode.PKCS7;
			ssCrypto.KeySize = 256;
			ssCrypto.BlockSize = 128;
			ssCrypto.FeedbackSize = 128;
			// The header is a four-byte key length and a four-byte IV length in the platform's
			// byte order, then the key bytes and the IV bytes. For example, a key length of 256
			// means the next 256 bytes are read as the wrapped key.
			byte[] keyLengthBytes = new byte[4];
			byte[] ivLengthBytes = new byte[4];
			input.Read(keyLengthBytes, 0, 4);
			input.Read(ivLengthBytes, 0, 4);
			int keyLength = BitConverter.ToInt32(keyLengthBytes, 0);
			int ivLength = BitConverter.ToInt32(ivLengthBytes, 0);
			byte[] encryptKey = new byte[keyLength];
			byte[] encyrptIV = new byte[ivLength];
			input.Read(encryptKey, 0, keyLength);
			input.Read(encyrptIV, 0, ivLength);

			RSA? rsaPrivateKey = ApplicationInformation.CertificateName.ToCertificate().GetRSAPrivateKey();

			if (rsaPrivateKey != null)
			{
				var keyDecryptor = new RSAPKCS1KeyExchangeDeformatter(rsaPrivateKey);
				// Only the AES key is RSA-encrypted, with PKCS#1 padding; the IV is stored in
				// plain form.
				byte[] keyDecrypted = keyDecryptor.DecryptKeyExchange(encryptKey);
				using ICryptoTransform decryptor = ssCrypto.CreateDecryptor(keyDecrypted, encyrptIV);
				using CryptoStream cryptStream = new CryptoStream(input, decryptor, CryptoStreamMode.Read);
				// The CryptoStream starts reading right after the header, so the parse must finish
				// before the using blocks dispose it.
				return LoadDecrypted(cryptStream);
			}

			throw new InvalidOperationException("Couldn't load private key for certificate " + ApplicationInformation.CertificateName);
		}
	}
}
