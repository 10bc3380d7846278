/*
 * Tracks whether a battery stands on a battery place by comparing its x and z with every
 * registered place within 0.2 units. It moves the mesh to a seated or loose pose and plays an
 * energy effect and sound only on a new seating when immediately is false.
 */
using UnityEngine;

public class battery : MonoBehaviour {
	public Transform B_meshT;
	internal bool B_in_place=false;
	// Use this for initialization
	void Start () {
		check_in_place(true);
		GameController.GAME.level.BATTERYS.Add(this);	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	public bool check_in_place(bool immediately){
	foreach (Fobj BP in GameController.GAME.level.BATTERYPS) {
		if(new Vector2(BP.transform.position.x-transform.position.x,BP.transform.position.z-transform.position.z).magnitude<0.2f){
			B_meshT.localPosition=new Vector3(0,0.01f,0.35f);
			if(!B_in_place&&!immediately){
			GameController.GAME.add_effect("energy",transform.position+new Vector3(0,1,0),10);
			GameController.GAME.play_sound("energy",false,true);
			}
			B_in_place=true;
			return true;
		}
	}
	B_meshT.localPosition=new Vector3(0,0,0.1f);
	B_in_place=false;
	return false;
}
	void OnDestroy(){
		GameController.GAME.level.BATTERYS.Remove(this);
	}
}
