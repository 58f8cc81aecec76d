/*
 * Keeps activation state for each locked content. The singleton's constructor reads each content's
 * file from persistent data and AES-decrypts it with a password built from the device model. It
 * then re-encodes the bytes as base64 and keeps the file only if its RSA-decrypted value equals
 * the device id. tryActivationWithContent checks new content the same way, then saves it encrypted
 * and sets the flag. resetActivation clears all files and flags.
 */
using System;
using System.IO;
using UnityEngine;
using PritaDex;

/// <summary>
/// Activation store.
/// </summary>
namespace PritaDex
{
	public sealed class ActivationStore
	{
        public const string kRSAPublicKeyPem = "-----BEGIN PUBLIC KEY-----\nMIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQDezBzMKqfNcu8oLtGF+jYPPsd7\nPfpqpSvLm9I7OsyzpPtgf9zPafBZa7/wSZHj5LHfXMN2MaG+bgrG6uLdFHbsazYg\n2ECDLmRpTLwFcWnrYz/BubR4gFXVkUVBY1mk2OsuI+0A1j4Ai/jgtMEZJP0VRBKg\nFqJm3476JCdKZTdzUQIDAQAB\n-----END PUBLIC KEY-----";

		/// <summary>
		/// The AES password is cut to at most 32 characters.
		/// </summary>
		private const int kMaxPasswordLength = 32;
        private const string kAESPasswordPadding = "YOUR_AES_PASSWORD_PADDING";
		/// <summary>
		/// One flag per enum value, indexed by the content's integer value.
		/// </summary>
		private bool[] _activated = new bool[Enum.GetValues(typeof(LockedContent)).Length]; 

        
        private ActivationStore() {
			foreach (LockedContent content in Enum.GetValues(typeof(LockedContent))) {
				string filePath = filePathForContent(content);
				int index = (int)content;
				if (File.Exists(filePath)) {
					byte[] encrypted = File.ReadAllBytes(filePath);
					byte[] decrypted = AES.AES_Decrypt(encrypted, System.Text.Encoding.UTF8.GetBytes(passwordForAES));
                    
                    // Re-encoding as base64 gives back the string that saveActivationContent
                    // decoded before encrypting, so the same validity check applies.
                    string base64Content = Convert.ToBase64String(decrypted);
					_activated [index] = isActivationContentValid(base64Content);
					if (!_activated[index]) {
						// A file that fails the check is removed, so the content stays locked
						// until it is activated again.
						File.Delete(filePath);
					}
				} else {
					_activated[index] = false;
				}
			}
        }

		/// <summary>
		/// The constructor runs once, when the type is first used, so the file reads and checks
		/// happen at that point.
		/// </summary>
		private static readonly ActivationStore _instance = new ActivationStore ();
		public static ActivationStore Instance {
			get { return _instance; }
		}

		public bool doesActivationFileExist(LockedContent content)
		{
			return File.Exists (filePathForContent (content));
		}

		private string filePathForContent(LockedContent content)
		{
			string persistentPath = Application.persistentDataPath;
			// For example, CheShen maps to "ldCheShen" inside the persistent data path.
			string fileName = "ld" + content.ToString();
			return Path.Combine (persistentPath, fileName);
		}


		/// <summary>
		/// The unqiue device identifier.
		/// </summary>
		/// <value>The unqiue device identifier.</value>
		public string unqiueDeviceId
		{
			get {
				return SystemInfo.deviceUniqueIdentifier;
			}
		}

		private string passwordForAES
		{
			get { 
				string deviceModel = SystemInfo.deviceModel;
				string password = deviceModel + kAESPasswordPadding;
				// If the model plus padding comes to 40 characters, only the first 32 are used.
				if (password.Length > kMaxPasswordLength) {
					password = password.Substring (0, kMaxPasswordLength);
				}
				return password;
			}
		}

		public bool isActivatedForContent(LockedContent content)
		{
			return _activated [ (int) content ];
		}

		public bool isActivationContentValid(string base64Content)
		{
			string decryptedDeviceId = RSA.DecryptedWithPublicPem (base64Content, kRSAPublicKeyPem);
			// Ordinal comparison needs an exact character-by-character match with the device id.
			return decryptedDeviceId.Equals (unqiueDeviceId, StringComparison.Ordinal);
		}

		public bool tryActivationWithContent(string base64Content, LockedContent lockedContent)
		{
			if (isActivationContentValid (base64Content)) {
				saveActivationContent (base64Content, lockedContent);
				_activated [ (int) lockedContent ] = true;
				return true;
			}
			return false;
		}

		private void saveActivationContent(string base64Content, LockedContent lockedContent)
		{
			if (base64Content == null) {
				Debug.LogError("The activation content is null!");
				return;
			}

			string filePath = filePathForContent (lockedContent);
			if (File.Exists (filePath)) {
				File.Delete (filePath);
			}

			// Convert.FromBase64String throws on invalid base64, but callers validate the content
			// first.
			byte[] bytes = Convert.FromBase64String (base64Content);
			byte[] activationContent = AES.AES_Encrypt(bytes, System.Text.Encoding.UTF8.GetBytes(passwordForAES));

			File.WriteAllBytes (filePath, activationContent);
		}

		public void resetActivation()
		{
			foreach (LockedContent content in Enum.GetValues(typeof(LockedContent))) {
				string filePath = filePathForContent (content);
				int index = (int)content;
				// File.Delete does not throw when the file is missing, so contents that were never
				// activated are handled.
				File.Delete (filePath);
				_activated [index] = false;
			}
		}
	}
}
