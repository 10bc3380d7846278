/*
 * Renders the attached camera offscreen at resWidth and resHeight times pow and saves a
 * timestamped PNG. It runs when K is pressed, or on the next LateUpdate after TakeHiResShot sets
 * the flag.
 */
using System;
using UnityEngine;

public class make_screenshot : MonoBehaviour
{
	bool takeHiResShot;
	[Header("phess (K) to capture")]
	[Header("ipad pro 2732 x 2048")]
	[Header("ipad 2048 x 1536")]
	[Header("iphone 2208 x 1242")]
	public int resWidth = 2208;
	public int resHeight = 1242;

	public int pow = 2;


	public static string ScreenShotName(int width, int height)
	{
		return string.Format("{0}/screenshots/screen_{1}x{2}_{3}.png",
			Application.dataPath,
			width, height,
			System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
	}

	public void TakeHiResShot()
	{
		takeHiResShot = true;
	}

	void LateUpdate()
	{
		takeHiResShot |= Input.GetKeyDown("k");
		if (takeHiResShot)
		{
			// With the defaults 2208 x 1242 and pow 2 the capture is 4416 x 2484.
			RenderTexture rt = new RenderTexture(resWidth * pow, resHeight * pow, 24);
			GetComponent<Camera>().targetTexture = rt;
			Texture2D screenShot = new Texture2D(resWidth * pow, resHeight * pow,
				TextureFormat.RGB24, false);
			GetComponent<Camera>().Render();
			// ReadPixels copies from the active render texture, so rt must be active here;
			// afterwards the camera target and active texture are cleared so normal rendering
			// resumes.
			RenderTexture.active = rt;
			screenShot.ReadPixels(new Rect(0, 0, resWidth * pow, resHeight * pow), 0, 0);
			GetComponent<Camera>().targetTexture = null;
			RenderTexture.active = null; // added to avoid errors
			Destroy(rt);
			byte[] bytes = screenShot.EncodeToPNG();
			Destroy(screenShot);
			string filename = ScreenShotName(resWidth * pow, resHeight * pow);
			System.IO.File.WriteAllBytes(filename, bytes);
			Debug.Log(string.Format("Took screenshot to: {0}", filename));
			takeHiResShot = false;
		}
	}
}
