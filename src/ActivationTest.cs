/*
 * Test screen for device activation. Start fills the input fields. The request button hands the
 * code field's text to a shared ActivationController, which posts it to the server, and then shows
 * the POST URL. The decrypt button runs the received text through RSA.DecryptedWithPublicPem using
 * the store's PEM key.
 */
using UnityEngine;
using UnityEngine.UI;
using PritaDex;

public class ActivationTest : MonoBehaviour {

	public InputField deviceIdField;
	public InputField codeField;
	public Text requestURLText;
	public Text errorText;
	public Text recievedDat;
	public Text decriptedText;
	/// <summary>
	/// Start and the field initializer both set CheShen, and nothing else changes it, so every
	/// request from this screen targets that content.
	/// </summary>
	private LockedContent _lockedContent = LockedContent.CheShen;

	// Use this for initialization
	void Start () {
		if (deviceIdField != null) {
			deviceIdField.text = ActivationStore.Instance.unqiueDeviceId;
		}
		if (codeField != null) {
			codeField.text = "00000000-0000-0000-0000-000000000000";
			_lockedContent = LockedContent.CheShen;
		}
	}

	private void OnClick()
	{
		// Deletes every content's activation file and clears all in-memory flags.
		ActivationStore.Instance.resetActivation ();
	}

	public void OnBackButtonClick()
	{
		GameObject go = new GameObject ("activation");
		go.AddComponent<ActivationController> ();
	}

	/// <summary>
	/// This is static, so all ActivationTest instances share one controller. It is created on first
	/// use and reused after that.
	/// </summary>
	private static ActivationController __activationController = null;

	public void OnRequestButtonClick()
	{
		if (__activationController == null) {
			GameObject go = new GameObject ("ActivationController");  //created for ActivationController.requestPostProductActivation()
			__activationController = go.AddComponent<ActivationController> ();
		}
		string encryptedDeviceId = deviceIdField.text;
		string scannedQRCode = codeField.text;
		Debug.Log ("Encrypted device id: " + encryptedDeviceId);
		// The controller drops the call without posting if a request is still pending, if the text
		// starts with "http", or if it is shorter than 36 characters.
		__activationController.handleActivationCode (scannedQRCode, _lockedContent);

		// This only displays the URL; the controller sends the actual POST.
		string urlString = RestHttp.activateProductPostURL ();
		string httpCmd = "POST: " + urlString;
		requestURLText.text = httpCmd;
	}

	public void OnDecryptButtonClick()
	{
		Debug.Log ("Start decryption");
		string encryptedData = recievedDat.text;
		if (encryptedData != null && encryptedData.Length > 0) {
			decriptedText.text = publicDecryptedMessage (encryptedData);
		}
	}

	private string publicDecryptedMessage(string base64Input)
	{
		// Passes the base64 text and the store's public key PEM to RSA.DecryptedWithPublicPem. The
		// result is logged and returned.
		string unencryptedString = RSA.DecryptedWithPublicPem (base64Input, PritaDex.ActivationStore.kRSAPublicKeyPem);
		Debug.Log ("Public decrypted: " + unencryptedString);
		return unencryptedString;
	}

	private string publicEncryptedMessage(string message)
	{
		string base64 = RSA.EncryptedBase64WithPublicPem (message, PritaDex.ActivationStore.kRSAPublicKeyPem);
		Debug.Log ("Public encrypted: " + base64);
		return base64;
	}
}
