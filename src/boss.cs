/*
 * Drives a boss whose body spans several LevelObjects through turn phases. check_life converts
 * damage on the body parts into boss life. start_phase does one of three things: it reserves a
 * spot near the hero for a child enemy, flags an attack when the aim covers the hero, or moves
 * every body cell one step. end_phase then queues the spawn and attack events and shows the aim
 * again. hide_from_get_obj is set on the body parts while start_phase probes the grid and cleared
 * afterwards.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class boss : MonoBehaviour {
	public string boss_name="";
	public LevelObject[] BODYOBJS;
	public Enemy ENE;
	[Serializable]
	public class _sounds{
		public string start;
		public string attack;
		public string attack2;
		public string start_dead;
		public string end_dead;
	}
	public _sounds sounds;
	public List<GameObject> childs;
	/// <summary>
	/// start_phase decrements this before trying a spawn, and a spawn needs it below zero, so from
	/// 5 the first spawn can happen on the sixth start_phase.
	/// </summary>
	private int child_culldown=5;
	Vector3 add_child_v3=new Vector3();
	bool wait_add_child=false;
	public TextMesh TM;
	public int trap;
	public GameObject help_mesh;
	public Transform turnable;
	internal Vector3 turnable_sc;
	public int life=10;

	void Start () {
		turnable_sc=turnable.localScale;
		foreach (var BODYOBJ	 in BODYOBJS) { 
			BODYOBJ.hide_from_get_obj=false;
		}
		ENE.alarmed=5;
		help_mesh.SetActive(false);
		check_life();
		TM.gameObject.SetActive(false);
		
	}
	public bool try_to_add_ene(){
		childs.RemoveAll(child => child == null);
		if(childs.Count<5&&child_culldown<0){
			foreach (var BODYOBJ in BODYOBJS) { 
				BODYOBJ.hide_from_get_obj=false;
			}
			// The candidate cell is 1 to 3 units from the hero on both x and z, with a random sign
			// per axis. It must be empty, inside the world and accepted by astar_alarm.
			Vector3 v=GameController.GAME.level.heroT.position+new Vector3(UnityEngine.Random.Range(1,4)*(UnityEngine.Random.Range(0,2)*2-1),0,UnityEngine.Random.Range(1,4)*(UnityEngine.Random.Range(0,2)*2-1));
			if(!GameController.GAME.get_obj(v, null)&&!GameController.GAME.out_of_world(v)&&GameController.GAME.astar_alarm(v,GameController.GAME.level.heroO,8,false)){
				wait_add_child=true;
				add_child_v3=v;
				child_culldown=5;
				foreach (var BODYOBJ in BODYOBJS) { 
					BODYOBJ.hide_from_get_obj=true;
				}
				
				return true;
			}else{
				foreach (var BODYOBJ in BODYOBJS) { 
					BODYOBJ.hide_from_get_obj=true;
				}
			}

		}
		return false;
	}
	public void check_life(){
		bool hit_counted=false;
		foreach (var BODYOBJ in BODYOBJS) { 
			if(BODYOBJ.life<10){
				if(!hit_counted){
					// Only the first damaged part costs life: a part at 7 takes 3 from the boss.
					// Every damaged part is reset to 10.
					life-=10-BODYOBJ.life;
					hit_counted=true;
				}
				BODYOBJ.life=10;
			}
		}
		if(life<1){
			if(boss_name=="boss1")GameController.GAME.audio.ambient.Stop();
			life=0;
			GameController.Events.add_EV_boss_dead(ENE);
		}
		if(TM)TM.text=life.ToString();
	}
	public void start_phase(){
		TM.gameObject.SetActive(true);
		check_life();
		if(life>0&&GameController.GAME.level.heroO){
			if(!GameController.GAME.skip_AI_start||GameController.GAME.skip_AI_start){
				child_culldown--;
				foreach (var BODYOBJ in BODYOBJS) { 
					BODYOBJ.hide_from_get_obj=true;
				}
				if(!try_to_add_ene()){
					if(ENE.AimIndicator.check_aimed(GameController.GAME.level.heroT)){
						ENE.wait_attak=true;
					}else{
						bool can_move=true;
						// The direction to the hero is measured from the boss offset by half a
						// cell and snapped by get_arrow. The boss moves only if every body cell's
						// target is empty and in the world.
						Vector3 to_hero=(GameController.GAME.level.heroT.position-transform.position-new Vector3(0.5f,0,0.5f)).normalized;
						Vector3 pos_arrow=GameController.get_arrow(to_hero);
						foreach (var BODYOBJ in BODYOBJS) { 
							if(GameController.GAME.get_obj(BODYOBJ.FromPosition+pos_arrow, null)||GameController.GAME.out_of_world(BODYOBJ.FromPosition+pos_arrow)){
								can_move=false;
								break;
							}
						
						}
						if(can_move){
							foreach (var BODYOBJ in BODYOBJS) { 
								BODYOBJ.ToPosition=BODYOBJ.FromPosition+pos_arrow;
								GameController.GAME.grid_move_obj(BODYOBJ.FromPosition,BODYOBJ.ToPosition,BODYOBJ);
							}
							trap=0;
						}else{
							// After three or more blocked turns, values 4 to 9 out of 0 to 9 (60%)
							// switch to an attack; otherwise one random step is tried.
							trap++;
							if(trap>2&&UnityEngine.Random.Range(0,10)>3){ 
								trap=0;
								ENE.wait_attak=true;
							}else{
								pos_arrow=GameController.rnd_arrow();
								can_move=true;
								foreach (var BODYOBJ in BODYOBJS) { 
									if(GameController.GAME.get_obj(BODYOBJ.FromPosition+pos_arrow, null)||GameController.GAME.out_of_world(BODYOBJ.FromPosition+pos_arrow)){
										can_move=false;
										break;
									}
								}
								if(can_move){
									foreach (var BODYOBJ in BODYOBJS) { 
										BODYOBJ.ToPosition=BODYOBJ.FromPosition+pos_arrow;
										GameController.GAME.grid_move_obj(BODYOBJ.FromPosition,BODYOBJ.ToPosition,BODYOBJ);
									}
								}
							}
						}
					}
				}
				foreach (var BODYOBJ in BODYOBJS) { 
					BODYOBJ.hide_from_get_obj=false;
				}
				ENE.AimIndicator.gameObject.SetActive(false);
			}
		}
					
				
	}
	public void end_phase(){
		TM.gameObject.SetActive(true);
		check_life();
		if(life>0){
			if(wait_add_child){
				wait_add_child=false;
				GameController.Events.add_EV_boss1_add_child(ENE,add_child_v3);
			}
			// The attack is queued against the hero's LevelObject only if start_phase flagged it.
			if(ENE.wait_attak&&GameController.GAME.level.heroT){
				ENE.target=GameController.GAME.level.heroT;
				GameController.Events.add_EV_ene_attak(ENE,ENE.target.GetComponent<LevelObject>());
				ENE.wait_attak=false;
		}
		ENE.AimIndicator.show_aim();
	}
}
	void Update () {
		
	}
	void OnDestroy(){
		
	}
}
