using UnityEngine;
using UnityEngine.UI;

public class auto_scroll : MonoBehaviour {
	public Image IM;
	public float speed=1;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if(IM){
			// Repeat keeps the vertical offset within [0,1) however long the game runs.
			IM.material.SetTextureOffset("_MainTex", new Vector2(0, Mathf.Repeat (-Time.time*speed, 1)));
		}
	}
}
