/*
 * Holds a checkpoint's tool flags and open state, and set_opened keeps the open mesh visible only
 * while opened.
 */
using UnityEngine;

public class check_point : MonoBehaviour {
	public bool   empty_jetpack;
	public bool   opened;
	public GameObject open_mesh;
	
	public bool    shotgun_enable          = true;
	public bool    grenade_enable          = true;
	public bool    jetpack_enable          = true;
	
	/////
	public void set_opened(bool OPEN){
		opened = OPEN;
		open_mesh.active = OPEN;
	}
	/////
}
