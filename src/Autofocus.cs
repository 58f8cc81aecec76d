/*
 * On each new touch, triggers a one-shot camera autofocus and, one second later, returns the
 * camera to continuous autofocus; it also registers a Vuforia-started callback and removes it on
 * destroy.
 */
using UnityEngine;
using System.Collections;
using Vuforia;

public class Autofocus : MonoBehaviour
{
	void Update()
	{
		if (Input.touchCount > 0)
		{
			// Only the Began phase of the first touch starts the coroutine, so a held finger does
			// not restart focusing every frame.
			if (Input.GetTouch(0).phase == TouchPhase.Began)
			{
				StartCoroutine(TriggerAutoFocusAndEnableContinuousFocusIfSet());
			}
		}
	}

	private IEnumerator TriggerAutoFocusAndEnableContinuousFocusIfSet()
	{
		CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO);
		yield return new WaitForSeconds(1.0f);
		CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
	}

	void Start()
	{
		// Register for the OnVuforiaStarted event.
		VuforiaBehaviour vuforiaBehaviour = (VuforiaBehaviour)FindObjectOfType(typeof(VuforiaBehaviour));
		if (vuforiaBehaviour)
		{
			vuforiaBehaviour.RegisterVuforiaStartedCallback(OnStarted);
		}
	}

	public void OnStarted()
	{
	}

	private void OnDestroy()
	{
		VuforiaBehaviour vuforiaBehaviour = (VuforiaBehaviour)FindObjectOfType(typeof(VuforiaBehaviour));
		if (vuforiaBehaviour)
		{
			vuforiaBehaviour.UnregisterVuforiaStartedCallback(OnStarted);
		}
	}
}
