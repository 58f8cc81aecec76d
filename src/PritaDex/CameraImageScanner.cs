/*
 * Scans Vuforia camera frames for QR codes. After each trackables update it requests RGB888 frames
 * and decodes the current image with ZXing on a background thread via Loom. Any QR text found is
 * queued back to the main thread, raised through ScannedQRCode and passed to the controller for
 * contentToUnlock. _decoding allows only one decode at a time. OnDestroy unregisters the callback
 * and turns the frame format off if it was set.
 */
using System;
using UnityEngine;
using Vuforia;
using System.Collections.Generic;
using PritaDex;

namespace PritaDex
{
public class CameraImageScanner : MonoBehaviour
{
    private const Image.PIXEL_FORMAT _imageFormat = Image.PIXEL_FORMAT.RGB888;

    /// <summary>
    /// The event which notifies system scanned the code. 
    /// Note!!
    /// ZXing is NOT thread-safe, we need have these codes execute on MainThread, refer:
    /// https://github.com/zxing/zxing/issues/1257
    /// </summary>
    public static event System.Action<string> ScannedQRCode = delegate {};

	public ActivationController controller;
	public LockedContent contentToUnlock;

	private ZXing.BarcodeReader _barcodeReader;
	private bool _registeredFormat;
	private bool _decoding;

	void Start()
	{
		VuforiaBehaviour vuforiaBehaviour = (VuforiaBehaviour) FindObjectOfType(typeof(VuforiaBehaviour));
		if (vuforiaBehaviour)
            vuforiaBehaviour.RegisterTrackablesUpdatedCallback(OnTrackablesUpdated);

		if (_barcodeReader == null)
        {
			_barcodeReader = new ZXing.BarcodeReader();
			_barcodeReader.Options.PossibleFormats = new List<ZXing.BarcodeFormat>();
			_barcodeReader.Options.PossibleFormats.Add(ZXing.BarcodeFormat.QR_CODE);
			_barcodeReader.AutoRotate = false;
			// Only QR codes are searched, with auto-rotation and the slower thorough mode turned
			// off.
			_barcodeReader.Options.TryHarder = false;
		}
	}

	void OnDestroy()
	{
		VuforiaBehaviour vuforiaBehaviour = (VuforiaBehaviour) FindObjectOfType(typeof(VuforiaBehaviour));
		if (vuforiaBehaviour)
            vuforiaBehaviour.UnregisterTrackablesUpdatedCallback(OnTrackablesUpdated);

		if (_registeredFormat)
        {
			CameraDevice.Instance.SetFrameFormat(_imageFormat, false);
		}
	}

	public void OnTrackablesUpdated()
    {
		// The request is retried on each update until SetFrameFormat reports success.
		if (!_registeredFormat)
        {
			_registeredFormat = CameraDevice.Instance.SetFrameFormat(_imageFormat, true);
		}

		// Frames that arrive while a decode is still running are skipped.
		if (CameraDevice.Instance != null && !_decoding)
        {
			Image image = CameraDevice.Instance.GetCameraImage(_imageFormat);
			if (image != null)
            {
				_decoding = true;
				PritaDex.Loom.RunAsync(() =>
                {
					try
                    {
						ZXing.Result data = _barcodeReader.Decode(image.Pixels, image.BufferWidth, image.BufferHeight, ZXing.RGBLuminanceSource.BitmapFormat.RGB24);
						if (data != null)
                        {
							// The event handlers and the controller's coroutine start are run on
							// the main thread.
							PritaDex.Loom.QueueOnMainThread(() =>
								{
									if (data.BarcodeFormat == ZXing.BarcodeFormat.QR_CODE)
									{
										ScannedQRCode(data.Text);
										if (controller != null) {
											controller.handleActivationCode (data.Text, contentToUnlock);
										}
									}
								});
						}
					}
                    finally
                    {
						// Cleared in finally so that a decode exception does not stop scanning for
						// good.
						_decoding = false;
					}
				});
			}
		}
	}
}
}
