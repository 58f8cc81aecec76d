using System;
using System.Numerics;
using System.Text;
using Crypto = System.Security.Cryptography;

namespace PritaDex
{
	/// <summary>
	/// RSA with a public key given as PEM (SubjectPublicKeyInfo).
	/// </summary>
	public static class RSA
	{
		/// <summary>
		/// Recovers what the holder of the private key signed: the PKCS#1 v1.5 block (type 1) under the
		/// public key, read as UTF-8. Anything that is not such a block gives an empty string.
		/// </summary>
		public static string DecryptedWithPublicPem(string base64Cipher, string publicKeyPem)
		{
			byte[] cipher;
			try {
				cipher = Convert.FromBase64String(base64Cipher);
			} catch (FormatException) {
				return string.Empty;
			}
			Crypto.RSAParameters key = PublicKey(publicKeyPem);
			BigInteger n = new BigInteger(key.Modulus, true, true);
			BigInteger c = new BigInteger(cipher, true, true);
			if (c >= n) {
				return string.Empty;
			}
			// 00 01 FF..FF 00 data; the leading zero byte does not survive the conversion.
			byte[] block = BigInteger.ModPow(c, new BigInteger(key.Exponent, true, true), n).ToByteArray(true, true);
			if (block.Length != key.Modulus.Length - 1 || block[0] != 1) {
				return string.Empty;
			}
			int end = 1;
			while (end < block.Length && block[end] == 0xFF) {
				end++;
			}
			if (end < 9 || end >= block.Length || block[end] != 0) {
				return string.Empty;
			}
			return Encoding.UTF8.GetString(block, end + 1, block.Length - end - 1);
		}

		/// <summary>
		/// PKCS#1 v1.5 encryption with the public key, in base64.
		/// </summary>
		public static string EncryptedBase64WithPublicPem(string plain, string publicKeyPem)
		{
			using (Crypto.RSA rsa = Crypto.RSA.Create()) {
				rsa.ImportFromPem(publicKeyPem);
				return Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(plain), Crypto.RSAEncryptionPadding.Pkcs1));
			}
		}

		static Crypto.RSAParameters PublicKey(string publicKeyPem)
		{
			using (Crypto.RSA rsa = Crypto.RSA.Create()) {
				rsa.ImportFromPem(publicKeyPem);
				return rsa.ExportParameters(false);
			}
		}
	}
}
