/*
 * Encrypts and decrypts byte arrays with AES in CBC mode. Both directions build the cipher through
 * Create, so one password always gives the same key and IV.
 */
using System;
using System.Security.Cryptography;

namespace PritaDex
{
	/// <summary>
	/// AES-256-CBC with the key and IV derived from the password bytes (PBKDF2 with a fixed salt).
	/// </summary>
	public static class AES
	{
		private static readonly byte[] kSalt = { 0x50, 0x72, 0x69, 0x74, 0x61, 0x44, 0x65, 0x78 };

		public static byte[] AES_Encrypt(byte[] data, byte[] password)
		{
			using (Aes aes = Create(password)) {
				return aes.EncryptCbc(data, aes.IV);
			}
		}

		public static byte[] AES_Decrypt(byte[] data, byte[] password)
		{
			using (Aes aes = Create(password)) {
				return aes.DecryptCbc(data, aes.IV);
			}
		}

		private static Aes Create(byte[] password)
		{
			// The 48 bytes split into a 32-byte key and a 16-byte IV. Salt and iteration count
			// must match on both sides, or decryption fails.
			byte[] derived = Rfc2898DeriveBytes.Pbkdf2(password, kSalt, 1000, HashAlgorithmName.SHA256, 48);
			byte[] key = new byte[32];
			byte[] iv = new byte[16];
			Array.Copy(derived, 0, key, 0, 32);
			Array.Copy(derived, 32, iv, 0, 16);
			Aes aes = Aes.Create();
			aes.Key = key;
			aes.IV = iv;
			return aes;
		}
	}
}
