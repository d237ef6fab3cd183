/*
 * Streams the device camera into a RawImage, keeps the image rotated and mirrored to match the
 * video, and looks for a QR code in each frame using ZXing. Update copies the pixels on the main
 * thread and hands them to Decoder, which runs on a thread-pool worker and writes the text and
 * flags back into shared fields. Once a non-empty result is in, Update sends it to AccountManager
 * once per scan. Success closes the scanner, while failure shows a popup whose TRY_AGAIN button
 * resets the flags so scanning resumes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZXing;
using Dallatix.UI;
using AlertPopup = Dallatix.UI.AlertPopup;
using Dallatix.Core;

public class QrCodeScanningManager : MonoBehaviour
{
	string scannedString = "";
	private WebCamTexture camTexture;
	private Rect screenRect;


	public RawImage cameraRenderImage;
	public AspectRatioFitter cameraImageAspectRatioFitter;
	public CanvasScaler scannerFrameCanvasScaler;
	public Image qrScannerFrameImage;

	public GameObject qrScanner;

	int qrScanningAreaWidth;
	int qrScanningAreaHeight;
	Vector2 qrScanningAreaRatio;

	/// <summary>
	/// isScanned, isDecoding and isCalledApi form the scan cycle: frames are captured while nothing
	/// is scanned or decoding, the API is called once a result is in and decoding is idle, and
	/// InitAndResetScanner clears all three.
	/// </summary>
	private bool isScanned = false;
	private bool isDecoding = false;
	private int requestWidth;
	private int requestHeight;
	private bool isCalledApi = false;


	IBarcodeReader barcodeReader;

	void Start()
	{
		screenRect = new Rect(0, 0, Screen.width, Screen.height);

		camTexture = new WebCamTexture();
		camTexture.requestedHeight = Screen.height;
		camTexture.requestedWidth = Screen.width;

		cameraRenderImage.texture = camTexture;
		if (camTexture != null)
		{
			camTexture.Play();
		}

		barcodeReader = new BarcodeReader();

		// Converts the frame image's size into a fraction of the canvas reference resolution, then
		// enlarges it by 1.1. For example, a 600x600 frame on a 1080x1920 reference gives about
		// 0.611x0.344.
		Vector2 refRatio = new Vector2(1 / scannerFrameCanvasScaler.referenceResolution.x, 1 / scannerFrameCanvasScaler.referenceResolution.y);
		qrScanningAreaRatio = Vector2.Scale(qrScannerFrameImage.rectTransform.sizeDelta, refRatio) * 1.1f;
	}

	void Update()
	{

		// Skips all work until the camera is playing and reports a width of at least 100, so
		// rotation, aspect ratio and decoding use a real frame size.
		if (!camTexture.isPlaying || camTexture.width < 100)
		{
			return;
		}

		// Rotation that undoes the camera's reported angle, plus a half turn when the video is
		// vertically mirrored. For example, an angle of 90 with mirroring gives -90 + 180 = 90
		// degrees.
		int cwNeeded = -camTexture.videoRotationAngle;
		if (camTexture.videoVerticallyMirrored) cwNeeded += 180;

		cameraRenderImage.rectTransform.localEulerAngles = new Vector3(0, 0, cwNeeded);

		float videoRatio = (float)camTexture.width / (float)camTexture.height;
		cameraImageAspectRatioFitter.aspectRatio = videoRatio;

		if (camTexture.videoVerticallyMirrored)
		{
			cameraRenderImage.uvRect = new Rect(1, 0, -1, 1); // means flip on vertical axis
		}
		else
		{
			cameraRenderImage.uvRect = new Rect(0, 0, 1, 1);
		}

		if (!isScanned && !isDecoding)
		{
			try
			{
				// The dimensions are stored before queuing because Decoder reads them from these
				// fields. No new frame is captured while isDecoding is set, so they stay matched
				// to the queued array.
				requestWidth = camTexture.width;
				requestHeight = camTexture.height;

				// The pixel copy is taken here on the main thread, where Unity allows texture
				// reads, and only the array is passed to the worker.
				Color32[] colorPixels = camTexture.GetPixels32();
				isDecoding = true;
				System.Threading.ThreadPool.QueueUserWorkItem(Decoder, colorPixels);
			}
			catch (Exception ex)
			{
				Debug.LogWarning(ex.Message);
			}
		}
		else if (isScanned && !isDecoding && !isCalledApi && !string.IsNullOrEmpty(scannedString))
		{
			// The flag is set before the call so later frames don't resend the same text while the
			// request is pending. The success or failure callback decides what happens next.
			isCalledApi = true;
			AccountManager.Instance.CallQRCodeAPI(scannedString, onCallQRCodeAPISuccess, onCallQRCodeAPIFailure);
		}
	}

	/// <summary>
	/// Resets the scan state before restarting the camera so a previous result isn't sent again.
	/// </summary>
	public void OpenScanner()
	{

		InitAndResetScanner();
		if (camTexture != null)
		{
			camTexture.Play();
		}
		qrScanner.SetActive(true);

	}

	private void DisableQrScanner()
	{
		InitAndResetScanner();
		if (camTexture != null)
		{
			camTexture.Stop();
		}
		qrScanner.SetActive(false);
	}

	void OnDestroy()
	{
		if (camTexture != null)
		{
			camTexture.Stop();
		}
	}

	/// <summary>
	/// Clears the text and all three flags. It runs when the scanner opens or closes and on
	/// TRY_AGAIN, which lets Update start capturing frames again.
	/// </summary>
	private void InitAndResetScanner()
	{
		scannedString = "";
		isScanned = false;
		isDecoding = false;
		isCalledApi = false;
	}

	/// <summary>
	/// Runs on a thread-pool thread and decodes with the width and height captured in Update. It
	/// sets isScanned only for non-empty text, and clears isDecoding at the end so Update can queue
	/// the next frame or, once scanned, call the API.
	/// </summary>
	void Decoder(object centerPixels)
	{
		isDecoding = true;

		Color32[] pixels = (Color32[])centerPixels;
		var result = barcodeReader.Decode(pixels, requestWidth, requestHeight);
		if (result != null)
		{
			Debug.Log("DECODED TEXT FROM QR: " + result.Text);
			scannedString = result.Text;

			if (!string.IsNullOrEmpty(scannedString))
			{
				isScanned = true;
			}
		}

		isDecoding = false;
	}

	void onCallQRCodeAPIFailure(AccountManager.ErrorType errorType)
	{
		// Clearing scannedString stops Update's API branch from firing again. isScanned stays
		// true, so no new frames are decoded until TRY_AGAIN resets the scanner or BACK closes it.
		isCalledApi = false;
		scannedString = "";
		List<AlertPopup.AlertPopupButtonDetails> buttons = new List<AlertPopup.AlertPopupButtonDetails>();
		AlertPopup.AlertPopupButtonDetails btn1 = new AlertPopup.AlertPopupButtonDetails("BACK", StandardUIEnum.StandardButtonStyle.GeneralYellow_LC, true, true, OnQrPopUpBackBtnClick);
		AlertPopup.AlertPopupButtonDetails btn2 = new AlertPopup.AlertPopupButtonDetails("TRY_AGAIN", StandardUIEnum.StandardButtonStyle.GeneralYellow_LC, true, true, OnQrPopUpPanelBtnClick);

		buttons.Add(btn1);
		buttons.Add(btn2);

		var details = AlertPopup.AlertPopupDetails.CreateLocalizedAlertPopupDetails(null, "QR_API_FAILURE_GENERAL", buttons);

		var alert = GameUtil.CreateAlertPopupInstance(details);
		alert.Show();

	}

	void onCallQRCodeAPISuccess()
	{
		DisableQrScanner();
	}

	/// <summary>
	/// Crops a centered centerWidth by centerHeight block out of a row-major pixel array. It
	/// returns the input untouched when the frame already fits or when the array length doesn't
	/// equal width times height. Example: cropping a 10x8 frame to 4x4 gives margins w=3 and h=2,
	/// topLeft 23 and bottomRight 56. The loop then keeps columns 3 to 6 of rows 2 to 5, 16 pixels
	/// in all.
	/// </summary>
	private Color32[] GetScannerCenterPixels(Color32[] originalPixels, int orignWidth, int originHeight, int centerWidth, int centerHeight)
	{
		if (orignWidth <= centerWidth && originHeight <= centerHeight)
		{
			return originalPixels;
		}
		if (originalPixels.Length != (orignWidth * originHeight))
		{
			return originalPixels;
		}

		var width = orignWidth <= centerWidth ? orignWidth : centerWidth;
		var height = originHeight <= centerHeight ? originHeight : centerHeight;

		var w = (orignWidth - width) / 2;
		var h = (originHeight - height) / 2;

		var topLeft = (h * orignWidth) + w;
		var bottomRight = topLeft + ((centerHeight - 1) * orignWidth) + (centerWidth - 1);
		List<Color32> centerPixels = new List<Color32>();

		for (int i = 0; i < originalPixels.Length; i++)
		{
			if (i >= topLeft && i <= bottomRight && i % orignWidth >= w && (i % orignWidth < (orignWidth - w)) && (i) / orignWidth >= h && (i) / orignWidth < (originHeight - h))
			{
				centerPixels.Add(originalPixels[i]);
			}
		}

		return centerPixels.ToArray();
	}

	public void OnQrPopUpPanelBtnClick()
	{
		InitAndResetScanner();
	}

	public void OnQrBackBtnClick()
	{
		DisableQrScanner();
	}
	public void OnQrPopUpBackBtnClick()
	{
		DisableQrScanner();
	}

}
