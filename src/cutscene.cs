/*
 * Plays a sequence of Animator-driven scenes one after another. On enable it collects the child
 * Animators once, skipping a child named frame. It shows only the first and restarts the state
 * that shares that object's name. Update moves on when the current clip's normalized time passes
 * 1, either automatically or after a tap prompt fades in and is clicked. After the last scene,
 * fin_event fires and the object disables itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class cutscene : MonoBehaviour {
	public List <Animator>       scenes = new List <Animator>();
	public int                   cur_scene;
	public UnityEngine.Events.UnityEvent fin_event;
	public bool use_ambient = true;
	////////
	void OnEnable () {
		
		GameController.GAME.audio.cutscene_ambient = use_ambient;
		
		// The list is built only while empty, so enabling again reuses the same scenes.
		if(scenes.Count == 0){
					foreach(Transform a in transform){
				if(a.name != "frame"){
					scenes.Add(a.GetComponent<Animator>());
							// A child marked ignore_other replaces everything gathered so far and
							// stops the scan, so it plays alone.
							if(a.GetComponent<cutscene_set>().ignore_other){
								scenes = new List <Animator>();
								scenes.Add (a.GetComponent<Animator>());
								break;
									}
							}
						}
			}
		
		if(GameController.Interface != null && GameController.Interface.cutscene_hend){
			GameController.Interface.cutscene_hend.active = false;
			}

//default scene
		cur_scene = 0;
		for(int i = 0; i < scenes.Count;i++){
			if(i > 0){
				scenes[i].gameObject.active = false;
					}else{
				scenes[i].gameObject.active = true;		
				// Layer -1 with time 0 restarts the state named like the scene object from its
				// start.
				scenes[cur_scene].Play(scenes[cur_scene].name,-1,0);
						}
			}
		
		}
	////////
	void Update () {
		
		if(scenes.Count > 0 && scenes.Count > cur_scene && scenes[cur_scene]){
		if(scenes[cur_scene].GetCurrentAnimatorStateInfo(0).normalizedTime > 1){
				
			if(scenes[cur_scene].GetComponent<cutscene_set>().autoplay_next){
				
				next_scene();
				
				}else{//if autoplay false
				
			// Alpha goes to 0 only when the prompt first appears, so the block below can fade it
			// in.
			if(!GameController.Interface.cutscene_hend.active){
				//color.a = 0
				GameController.Interface.cutscene_hend_im.color = new Color(1,1,1,0);
					}
					GameController.Interface.cutscene_hend.active = true;
					}//if else autoplay
			}
		  }//if count == 0;

		if(GameController.Interface.cutscene_hend.active){

			// Alpha rises 10 per second, so it is fully visible after 0.1 s.
			GameController.Interface.cutscene_hend_im.color = new Color(1,1,1,Mathf.Clamp01(GameController.Interface.cutscene_hend_im.color.a + Time.deltaTime*10));
			
			if(Input.GetMouseButtonDown(0)){
				
				next_scene();
				
								}

						}
	}
	/////
	void next_scene(){
		cur_scene ++;
		GameController.Interface.cutscene_hend.active = false;
		
			if(scenes.Count > cur_scene){
				// The previous scene is hidden before the next one starts, and its AudioCue plays
				// if one is set.
				scenes[cur_scene - 1].gameObject.active = false;
				scenes[cur_scene].gameObject.active = true;
			    scenes[cur_scene].Play(scenes[cur_scene].name,-1,0);
					if(scenes[cur_scene].GetComponent<cutscene_set>().AudioCue != null){
						GameController.GAME.play_AC(scenes[cur_scene].GetComponent<cutscene_set>().AudioCue);
							}
						}else{
				// Returning to 0 before disabling lets the next OnEnable start from the first
				// scene.
				cur_scene = 0;
					fin_event.Invoke();
						GameController.GAME.audio.cutscene_ambient = false;
					gameObject.active = false;
					}
		}
	/////
	public void enable_tutor_move(bool B){
		GameController.Interface.tutor_move.active = B;
		}
	/////
}
