using UnityEngine;
using System.IO;
using UnityEngine.UI;

public class ScreenshotManager : MonoBehaviour
{
	public string saveFilePath;
	public Vector2Int resolution;
	public float randomness; // 0 is written to filename, 0-1 relative screen space, not in px -> so that it is same for different screen resolutions and capture resolutions

	public Transform ball;

	private Camera mainCamera; // kind of unnecessary, saved for more complex scenarios
	public Texture2D dataTexture;

	public int captureCount;
	public int captureCountTarget;

	public InputField cameraResInputField;
	public InputField captureResInputField;
	public InputField captureCountInputField;
	public InputField savePathInputField;


	public bool grab;


	void Start()
	{
		mainCamera = Camera.main;
		captureCount = 0;

		// Time scale 0 freezes the scene until StartGrabbing runs.
		Time.timeScale = 0; // timeless setup, awaits for user input
	}


	public void StartGrabbing()
	{
		// int.Parse throws if a field holds no valid integer.
		int crs = int.Parse(cameraResInputField.text);
		Screen.SetResolution(crs, crs, false, 240); // force resolution that doesn't adapt to fullscreen setting

		int res = int.Parse(captureResInputField.text);

		resolution.Set(res, res);
		dataTexture = new Texture2D(resolution.x, resolution.y, TextureFormat.RGB24, false);

		captureCountTarget = int.Parse(captureCountInputField.text);

		saveFilePath = savePathInputField.text;
		System.IO.Directory.CreateDirectory(saveFilePath + "/GeneratedFrames/");

		Debug.Log("Screen save path: " + saveFilePath);

		// get the Canvas component from the CameraResolution inputfield and turn off the whole canvas for a cleaner screenshot
		cameraResInputField.GetComponentInParent<Canvas>().enabled = false;

		// Running at 30 times speed lets the scene change noticeably between captured frames.
		Time.timeScale = 30;
		grab = true;
	}

	/// <summary>
	/// Captures one frame per render while grab is set, and freezes time again once the target
	/// count is reached.
	/// </summary>
	private void OnPostRender()
	{
		if (grab)
		{
			GrabScreenshot();

			captureCount++;
			if (captureCount >= captureCountTarget)
            {
				grab = false;

				Time.timeScale = 0;
            }
		}
	}

	/// <summary>
	/// Grab a screenshot without scaling
	/// </summary>
	public void GrabScreenshot()
	{
		// ball world position -> screen position
		Vector2 bpos = mainCamera.WorldToScreenPoint(ball.position);
		// Flips y so it counts from the top, the same origin rpos uses.
		bpos.y = Screen.height - bpos.y;


		// grabbed coordinates
		Vector2Int rpos = new Vector2Int
			(
				Mathf.RoundToInt(bpos.x - resolution.x / 2 + Random.Range(-1f, 1f) * randomness * resolution.x),
				Mathf.RoundToInt(bpos.y - resolution.y / 2 + Random.Range(-1f, 1f) * randomness * resolution.y)
			);
		// resolution clamping and scaling!
		rpos.x = Mathf.Clamp(rpos.x, 0, Screen.width - resolution.x - 1);
		rpos.y = Mathf.Clamp(rpos.y, 0, Screen.height - resolution.y - 1);

		dataTexture.ReadPixels(new Rect(rpos.x, Screen.height - rpos.y - resolution.y, resolution.x, resolution.y), 0, 0); // ReadPixels counts y from the bottom

		dataTexture.Apply();

		// Ball position relative to the crop, between 0 and 1 when inside it; e.g. ball 40 px past
		// a 64 px crop's edge gives 0.625.
		float ballx = (bpos.x - rpos.x) / resolution.x;
		float bally = (bpos.y - rpos.y) / resolution.y;

		bool includesBall = ballx > 0 && bally > 0 && ballx < 1 && bally < 1;

		// The file name carries the label: ball x, ball y, and whether the ball is inside the
		// crop.
		SaveScreenshot("(" + ballx + "; " + bally + "; " + (includesBall ? "true" : "false") + ")");
	}

	void SaveScreenshot(string name)
	{
		// Save a screenshot from already filled screenshotTexture
		// Put screenshotTexture filling instructions where needed
		byte[] image_data = dataTexture.EncodeToPNG();
		File.WriteAllBytes(saveFilePath + "/GeneratedFrames/" + name + ".png", image_data);
	}
}
