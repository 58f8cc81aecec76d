/*
 * Builds activation server URLs from one base address. Start and Update are empty, and the static
 * methods are called without an instance.
 */
using UnityEngine;

public class RestHttp : MonoBehaviour {

	private static string baseURL = "http://www.activation-server.example:86/";

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public static string serverURL()
	{
		return baseURL;
	}

	public static string activateProductPostURL()
	{
		return baseURL + "products/activateProduct";
	}

	public static string activateProductURL(string deviceId)
	{
		return baseURL + "products/activateProduct?id=" + deviceId;
	}

	public static string verifyPublicEncryption(string encrypted)
	{
		// Escaping keeps base64 characters such as '+', '/' and '=' intact in the query value.
		encrypted = WWW.EscapeURL (encrypted);
		return baseURL + "Products/PublicDecrypt?data=" + encrypted;
	}
}
