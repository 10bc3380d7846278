/*
 * Animates a promo scene of a bike on a scrolling road meeting skulls, and opens the store link
 * for the current platform.
 */
using UnityEngine;

public class HR2_link : MonoBehaviour {
	public MeshRenderer road;
	public GameObject tap2play;
	float y_timer;
	float y_speed=1;
	float y_pos=60;
	public Transform bike;
	public Transform skull;
	public MeshRenderer skullMR;
	public string HR2_android_link;
	public string HR2_ios_link;
	void Start () {
		
	}
	public void open_HR2_link(){
		Application.OpenURL(Application.platform == RuntimePlatform.IPhonePlayer ? HR2_ios_link : HR2_android_link);
	}
	void Update () {
		// Skulls move left at 100 units per second and respawn at x 105 when past -105. A visible
		// skull within 40 units of the bike is hidden with a sound and an effect, so it can hit at
		// most once per pass.
		if(skull.localPosition.x<-105){
			skull.localPosition=new Vector3(105,Random.Range(25f,90f),-8);
			skullMR.enabled=true;
		}else{
			skull.localPosition-=new Vector3(100,0,0)*Time.deltaTime;
			if(skullMR.enabled){
				if((skull.localPosition-bike.localPosition).magnitude<40){
					skullMR.enabled=false;
					GameController.GAME.play_sound("hr2_link_hit",true,true);
					GameController.GAME.add_effect("hr2_bones",skull.position,3);
				}
			}
		}
		y_timer-=Time.deltaTime;
		// The bike's vertical direction flips every 0.2 to 1.5 seconds and is forced back inside
		// 35..85.
		if(y_timer<0){
			y_timer=Random.Range(0.2f,1.5f);
			if(y_speed>0)y_speed=-1;else y_speed=1;
		}
		if(bike.localPosition.y<35){
			y_speed=1;
			y_timer=Random.Range(0.2f,1.5f);
		}
		if(bike.localPosition.y>85){
			y_speed=-1;
			y_timer=Random.Range(0.2f,1.5f);
		}

		bike.localPosition=new Vector3(-45,y_pos,-8);
		y_pos+=y_speed*50*Time.deltaTime;
		road.material.SetTextureOffset("_MainTex",new Vector2(Mathf.Repeat(Time.time,1),0));
		// The prompt is hidden during the second half of each cycle of about 1.33 seconds.
		if(Mathf.Repeat(Time.time*0.75f,1)>0.5f){
			tap2play.SetActive(false);
		}else{
			tap2play.SetActive(true);
		}
	}
}
