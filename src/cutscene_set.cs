using UnityEngine;

public class cutscene_set : MonoBehaviour {
	/// <summary>
	/// Header text tells editors the scene and its animation must share a name.
	/// </summary>
	[Header ("сцена и анимация должны называться одинаково!")]
	public bool autoplay_next;
	/// <summary>
	/// When set, this scene alone is played and its siblings are ignored.
	/// </summary>
	public bool ignore_other;
	public AudioClip AudioCue;
	// Use this for initialization
	void Start () {
	
	}
	/////
	// Update is called once per frame
	void Update () {
	
	}
	/////
}
