/*
 * Turns an activation code into a server request. handleActivationCode hashes the code with MD5
 * and posts it as a form with the device id, a part number for the content, the device model and
 * the OS. A coroutine waits for the reply and parses it as JSON. On errorCode 0 it hands the
 * returned "dat" string to ActivationStore, which validates and saves it. _handlingCode blocks
 * further codes from the start of a post until the coroutine ends. Static helpers show or hide
 * each content's activation UI, pausing the Vuforia object tracker while it is shown.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using SimpleJSON;

namespace PritaDex
{
	public class ActivationController : MonoBehaviour
	{
		private const int kActivationCodeLength = 36;
		public UILabel label;
		public UnityEngine.UI.Text tips;
		/// <summary>
		/// Set when a post starts and cleared when its coroutine finishes. While it is set,
		/// repeated scans of the same code are ignored.
		/// </summary>
		private bool _handlingCode;

		/// <summary>
		/// Set by ShowActivationUIForLockedContent and cleared by HideActivationUIForLockedContent.
		/// </summary>
		public static bool ActivationUIVisible = false;

		public void handleActivationCode(string code, LockedContent lockedContent)
		{
			// Rejects codes that begin with "http", such as URL QR codes, and codes shorter than
			// 36 characters. Longer codes pass the check.
			if (_handlingCode || code.StartsWith ("http") || (code.Length < kActivationCodeLength)) {
				return;
			}

			_handlingCode = true;
			string codeMD5 = MD5FromString (code);
			requestPostProductActivation (ActivationStore.Instance.unqiueDeviceId, codeMD5, lockedContent);
		}

		/// <summary>
		/// Returns 32 uppercase hex characters, two per byte of the 16-byte hash. "X2" zero-pads
		/// each byte, so 0x0A becomes "0A".
		/// </summary>
		public static string MD5FromString(string text)
		{
			MD5 md5 = MD5.Create();
			byte[] textBytes = System.Text.Encoding.UTF8.GetBytes(text);
			byte[] hash = md5.ComputeHash(textBytes);
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < hash.Length; i++)
			{
				sb.Append(hash[i].ToString("X2"));
			}
			return sb.ToString();
		}

		private void requestPostProductActivation(string deviceId, string code, LockedContent lockedContent)
		{
			WWWForm form = new WWWForm();
			form.AddField("id", deviceId);
			form.AddField("code", code);
			// The part number is the enum's integer value plus one, so value 0 is sent as "1".
			form.AddField("part", paramValueForLockedContent(lockedContent));

			string deviceModel = SystemInfo.deviceModel;
			form.AddField("device", deviceModel);

			string os = SystemInfo.operatingSystem;
			form.AddField("os", os);

			string urlString = RestHttp.activateProductPostURL();
			string httpCmd = "POST: " + urlString;
			Debug.Log(httpCmd);
			WWW www = new WWW(urlString, form);
			// The reply is awaited in a coroutine on this component, so the frame loop keeps
			// running during the request.
			StartCoroutine(WaitForPostProductActivation(www, lockedContent));
		}

		private IEnumerator WaitForPostProductActivation(WWW www, LockedContent lockedContent)
		{
			yield return www;

			// The else branch handles only transport errors. Server-side failures arrive as an
			// errorCode in the JSON body.
			if (www.error == null)
			{
				string wwwText = www.text;
				Debug.Log("Request succeeded! " + wwwText);
				JSONNode decodedData = JSON.Parse(wwwText);
				JSONNode data = decodedData.AsObject;
				// If the reply is not an object or has no errorCode, no message is shown and only
				// _handlingCode is reset.
				if (data != null) {
					var errorCode = data["errorCode"];
					if (errorCode != null) {
						var codeInt = errorCode.AsInt;
						switch (codeInt) {
						case 0:             //success (no error)
							string encryptedDevKey = (string)data["dat"];
							if (encryptedDevKey != null) {
								Debug.Log("Returned Base64: " + encryptedDevKey);
								// The store accepts the data only if its decrypted value equals
								// this device's id. It then writes the file and sets the flag.
								if (ActivationStore.Instance.tryActivationWithContent(encryptedDevKey, lockedContent)) {
									HideActivationUIForLockedContent (lockedContent);
									ShowToastOfSuccessfulActivation (lockedContent);
								}
								else {
									NotifyUserAboutError ("Server returned data is not correct!");
								}
							}
							break;
						// Codes 5 and 6 show fixed notices. Any other nonzero code shows its
						// number, for example "Unhandled error code: 3".
						case 5:
							string usedUpNotice = "这个码的激活次数用完了";
							NotifyUserAboutError (usedUpNotice);
							break;
						case 6:
							string invalidCodeNotice = "激活码无效";
							NotifyUserAboutError (invalidCodeNotice);
							break;
						default:
							string err = "Unhandled error code: " + codeInt;
							NotifyUserAboutError (err);
							break;
						}
					}
				}
			}
			else
			{
				NotifyUserAboutError (www.error);
			}
			// Reset on every outcome, including errors, so the next scanned code can be posted.
			_handlingCode = false;
		}

		private string paramValueForLockedContent(LockedContent content)
		{
			return ((int)content + 1).ToString ();
		}

		private void NotifyUserAboutError(string error)
		{
			Debug.Log("Error: " + error);
			if (label != null) {
				label.text = "出错了: " + error;
			}
			if (tips != null) {
				tips.text = "出错了: " + error;
			}
		}


		public static void ShowActivationUIForLockedContent(LockedContent content)
		{
			ActivationUIVisible = true;

			// Object tracking pauses while the activation UI is shown; the hide method starts it
			// again.
			Vuforia.TrackerManager.Instance.GetTracker<Vuforia.ObjectTracker>().Stop();

			if (content == LockedContent.HuaCe) {
				// Instantiate names copies with "(Clone)", so this lookup stops a second call from
				// creating a duplicate panel.
				if (GameObject.Find ("activationUI(Clone)") == null) {
					GameObject go = Instantiate (Resources.Load ("activationUI")) as GameObject;
					if (go != null) {
						go.transform.parent = GameObject.Find ("AnchorCenter").transform;
						go.transform.localPosition = Vector3.zero;
						go.transform.localScale = Vector3.one;
						go.transform.localEulerAngles = Vector3.zero;
					}
				}
			} else if (content == LockedContent.CheShen) {
				if (GameObject.Find ("PanelScanActivation(Clone)") == null) {
					// The CheShen panel comes from an asset bundle and is parented under
					// CheshenMain rather than AnchorCenter.
					var gameObj = Globe.cheshenAssetBundleManager.GetFromAssetBundle ("PanelScanActivation", typeof(GameObject));
					GameObject go = Instantiate (gameObj) as GameObject;
					if (go != null) {
						go.transform.SetParent(CheshenMain.instance.transform);
						go.transform.localPosition = Vector3.zero;
						go.transform.localScale = Vector3.one;
						go.transform.localEulerAngles = Vector3.zero;
						go.GetComponent <RectTransform> ().sizeDelta = Vector2.zero;
					}
				}
			}
		}

		public static void HideActivationUIForLockedContent(LockedContent content)
		{
			ActivationUIVisible = false;

			// The tracker is started even if no UI was shown before.
			Vuforia.TrackerManager.Instance.GetTracker<Vuforia.ObjectTracker>().Start();

			if (content == LockedContent.HuaCe) {
				GameObject go = GameObject.Find ("activationUI(Clone)");
				if (go != null) {
					Destroy (go);
				}
			} else if (content == LockedContent.CheShen) {
				GameObject go = GameObject.Find ("PanelScanActivation(Clone)");
				if (go != null) {
					Destroy (go);
				}
			}
		}

		public static void ShowToastOfSuccessfulActivation(LockedContent content)
		{
			// Any content other than HuaCe gets the dialog instead of the toast prefab.
			if (content == LockedContent.HuaCe) {
				GameObject go = Instantiate (Resources.Load("ToastOfSuccessfulActivation")) as GameObject;
				if (go != null) {
					go.transform.parent = GameObject.Find ("AnchorCenter").transform;
					go.transform.localPosition = Vector3.zero;
					go.transform.localScale = Vector3.one;
					go.transform.localEulerAngles = Vector3.zero;
				}
			} else {
				DialogAlert.Show (CheshenMain.instance.transform, "恭喜您，激活成功！");
			}
		}
	}
}
