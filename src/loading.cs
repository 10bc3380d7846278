/*
 * Fades the progress image's alpha from 1 to 0 by 0.035 per frame; after 29 frames Clamp01 gives
 * exactly 0 and the GAME scene loads.
 */
using UnityEngine;
using UnityEngine.UI;

public class loading : MonoBehaviour
{

	public int fps = 60;

	public Image ProgressImage;

	private float phase = 1f;

	private void Awake()
	{
		Application.targetFrameRate = fps;
		Time.maximumDeltaTime = 0.0499f;
	}

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		phase = Mathf.Clamp01(phase - 0.035f);
		ProgressImage.color = new Color(ProgressImage.color.r, ProgressImage.color.g, ProgressImage.color.b, phase);
		if (phase == 0)
		{
			Application.LoadLevel("GAME");
		}
	}
}
