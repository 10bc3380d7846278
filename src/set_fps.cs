/*
 * Sets the frame-rate cap, and on every aspect-ratio change refits the orthographic camera size
 * and lays out the main menu panels in portrait or landscape form. When print_fps is set and a
 * text is assigned, it also shows a frame rate sampled four times a second along with the screen
 * resolution.
 */
using UnityEngine;
using UnityEngine.UI;

public class set_fps : MonoBehaviour {
	
	public bool print_fps;
	public int fps = 60;
	public Text FpsText;
	
	/// <summary>
	/// Samples per second; the frame count over each 1/updateRate interval is multiplied by this.
	/// </summary>
	float updateRate = 4.0f;
	float nextUpdate = 0.0f;
	int frameCount = 0;
	
	Camera Cam;
	/// <summary>
	/// Starts at 0, so the first Update always applies a layout.
	/// </summary>
	float old_aspect;
	
	[System.Serializable]public class _MAIN {
		public RectTransform levels;
		public RectTransform other;
		public RectTransform main;
		
		public AnimationCurve scale;
		public GameObject GAMELABLE;
	}
	public _MAIN MAIN;
	public float aspect;
	
	void Awake() {
		// With print_fps the cap is raised to 1000 so the display shows the uncapped rate.
		if (print_fps) Application.targetFrameRate = 1000;
		else Application.targetFrameRate = fps;
		// Caps the delta time of a single frame, so one long frame cannot make a very large
		// simulation step.
		Time.maximumDeltaTime = 0.0499f;
		if (!print_fps && FpsText) FpsText.gameObject.active = false;
	}
	
	void Start () {
		Cam = GetComponent<Camera>();
		nextUpdate = Time.time;
	}
	
	void Update () {
		
		//считаем
		aspect = ((float)Screen.width) / ((float)Screen.height);
		
			if (old_aspect != aspect) {
				// The size shrinks as the aspect widens, for example 8.94 * 0.645 ≈ 5.77 at an
				// aspect of 1.56, and about 5.07 at 16:9 (aspect ≈ 1.78).
				Cam.orthographicSize = 8.94f * (0.645f + (1.56f - aspect) * 0.355f);
				// An aspect below 1 means a portrait screen: panels are stacked vertically and the
				// game label is hidden.
				if (aspect < 1) {
					MAIN.levels.localPosition = new Vector3(0,135,0);
					MAIN.other.localPosition = new Vector3(0,-185,0);
					MAIN.GAMELABLE.active = false;
				}
				else {
					MAIN.levels.localPosition = new Vector3(190,-35,0);
					MAIN.other.localPosition = new Vector3(-190,-35,0);
					MAIN.GAMELABLE.active = true;
				}
				// The whole menu's scale is read from the scale curve at the current aspect.
				MAIN.main.localScale = new Vector3(1,1,1) * MAIN.scale.Evaluate(aspect);
				
				
				old_aspect = aspect;
			}
		
		
		if (FpsText && print_fps) {
			frameCount++;
			if (Time.time > nextUpdate) {
				// Adding the step to nextUpdate instead of resetting it keeps the samples on a
				// fixed 0.25 s grid.
				nextUpdate += 1f / updateRate;
				string FPS = ((int)(frameCount * updateRate)).ToString();
				FpsText.text = "fps "+FPS + " size"+new Vector2(Screen.currentResolution.width, Screen.currentResolution.height).ToString() + " / " + GameController.Player.default_resolution;
				frameCount = 0;
			}
		}
		
	}
		
		
}
