/*
 * Plays a sprite-sheet animation on an Image and/or a MeshRenderer material by setting the texture
 * offset and scale over a grid of tiles. It restarts whenever the object is enabled and either
 * loops or holds on the last frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class autoplay_UV : MonoBehaviour {
	public Image IM;
	public MeshRenderer MR;
	public int uvAnimationTileX = 2;
	public int uvAnimationTileY = 2;
	float frame = 1;
	public float speed = 1;
	float phase=0;
	public bool loop=false;
	// Use this for initialization
	void Start () {
		
	}

	void OnEnable () {
		phase=0;
		set_frame();
	}
	
	// Update is called once per frame
	void Update () {

		if(loop){
			phase=Mathf.Repeat(phase+Time.deltaTime*speed,1.0f);
			set_frame();
		}else{
			if(phase<1.0f){
				phase=Mathf.Clamp01(phase+Time.deltaTime*speed);
			set_frame();
			}
		}
	}
	void set_frame(){
		// Tiles count from the top-left. On a 2x2 sheet, phase 0.5 gives frame 1.5, truncated to
		// 1, with offset (0.5, 0.5), the top-right tile. The last tile shows only when phase
		// reaches 1.
		frame=Mathf.Lerp(0,uvAnimationTileX * uvAnimationTileY-1,phase);
		int f = (int)frame;
		f %= uvAnimationTileX * uvAnimationTileY;
		
		Vector2 size = new Vector2 (1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);
		
		var uIndex = f % uvAnimationTileX;
		var vIndex = f / uvAnimationTileX;
		
		
		 Vector2 offset = new Vector2 (uIndex * size.x, 1.0f - vIndex * size.y-size.y);
		if(IM){
			IM.material.SetTextureOffset("_MainTex", offset);
			IM.material.SetTextureScale("_MainTex", size);
		}
		if(MR){
			MR.material.SetTextureOffset("_MainTex", offset);
			MR.material.SetTextureScale("_MainTex", size);
		}

	} 
}
