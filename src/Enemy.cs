/*
 * Runs a grid-based enemy through turns driven by the GameController event queue. start_phase
 * first refreshes the alarm and picks ToPosition by patrolling or chasing, then moves the object
 * on the grid. end_phase either queues an attack flagged during start_phase or rechecks the alarm
 * and plays its effect. check_alarm keeps the alarmed countdown and the nearest target among level
 * objects with Npc above 0. Enemies with a boss component hand both phases to it. Enemies whose
 * show_after list still holds objects stay hidden and take no turns.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Enemy : MonoBehaviour {
	
	public 
	bool 					
	cinematic;

	public
	int 					
	alarmed;

	public
	Transform 				
	target;

	public bool 
	floating_patrol_range;

	internal LevelObject
	OBJ;

	internal bool
	wait_attak;

	internal bool
	wait_alarm;

	public bool
	fall_rnd_place = true;
	
	[Range(1,10)] public
	int
	alarm_range = 3;

	[Range(0,10)] public
	int
	patrol_range = 1;

	public bool
	use_patrol_range = true;


	internal float
	event_phase;

	[Space(10)]
	public Aim
	AimIndicator;

	public int 
	damage = 1;

	public List<GameObject> 
	show_after = new List<GameObject>();

	public
	GameObject sucker_morph;

	public bool
	shooting_aiming;

	public boss
	isboss;

	[Serializable]
	public class AnimFrames {

		public int stay;
		public int fall;
		public int walk;
		public int veloc;
		public int attack;
		public string attack_sound;
		public AnimationCurve attack_curve;
		public float attack_speed = 1f;
		public float start_attack_time = 0.1f;
		public string attak_effect = string.Empty;
	}
	public AnimFrames anim;

	/// <summary>
	/// Set by start_phase when the enemy is more than 15 units from the camera root on x or z, and
	/// read by end_phase, so start_phase must run first each turn.
	/// </summary>
	bool skip_end_phase;

	void Start () {
		if (!GameController.GAME.level.ENES.Contains(this)) {
			GameController.GAME.level.ENES.Add(this);
		}

		OBJ = GetComponent<LevelObject>();

		// Replaces the prefab reference with a spawned copy under the enemy's parent. The copy is
		// registered in level AIMS and destroyed in OnDestroy.
		AimIndicator = Instantiate(AimIndicator.gameObject, transform.position, Quaternion.identity).GetComponent<Aim>();
		AimIndicator.gameObject.active = false;

		AimIndicator.transform.parent = transform.parent;
		AimIndicator.npc = -1;
		AimIndicator.root = transform;

		if (!GameController.GAME.level.AIMS.Contains(AimIndicator)) {
			GameController.GAME.level.AIMS.Add(AimIndicator);
		}
		// Null entries are dropped so Count reflects only live objects. While any remain, the
		// enemy is hidden from get_obj, its mesh is off, and both phases skip it.
		show_after.RemoveAll(p => p == null);
		if (show_after.Count>0) {
			OBJ.hide_from_get_obj = true;
			OBJ.enable_meshrender(false);
		} 
	}

	void Update () {

		// Camera follow for cinematic enemies, easing toward ToPosition at a rate of deltaTime
		// times 3.
		if (cinematic && show_after.Count == 0 && OBJ.hit_meshs[0].enabled) {
			GameController.CamRoot.position = Vector3.Lerp(GameController.CamRoot.position, OBJ.ToPosition, Time.deltaTime*3f);
		}
	}

	public
	void walk_anim () {

		var dy = 0f;
		var dx = 0f;
		var ph = 0f;
		if (GameController.Events.EventQueue.Count>0) {
			// The squash direction depends on z movement. For example, moving toward larger z with
			// phase 0.5 gives ph 0.5, dy = sin(63°) ≈ 0.891 and dx = cos(90°) = 0, so the child's
			// x scale becomes 1 - 0.891*0.5*0.3 ≈ 0.866.
			ph = 1 - GameController.Events.EventQueue[0].phase;
			if (OBJ.FromPosition.z<OBJ.ToPosition.z) {
				dy = Mathf.Sin((ph-0.15f)*180*Mathf.Deg2Rad);
				dx = Mathf.Cos((ph)*180*Mathf.Deg2Rad);
			}
			if (OBJ.FromPosition.z>OBJ.ToPosition.z) {
				dy = -Mathf.Sin((ph-0.15f)*180*Mathf.Deg2Rad);
				dx = -Mathf.Cos((ph)*180*Mathf.Deg2Rad);
			}
			if (OBJ.FromPosition.z==OBJ.ToPosition.z) {
				dy = Mathf.Cos((ph-0.25f)*180*Mathf.Deg2Rad);
				dx = Mathf.Sin((ph*0.75f-0.25f)*180*Mathf.Deg2Rad)*0.5f;
			}
		}

		transform.GetChild(0).localScale = new Vector3(1, 1, 1) - new Vector3(dy, 0, dx) * ph * 0.3f;



		// The walk frame shows only while the first event's phase is between 0.2 and 0.8. It is
		// stay otherwise, including when the queue is empty.
		if (GameController.Events.EventQueue.Count>0 && GameController.Events.EventQueue[0].phase>0.2f && GameController.Events.EventQueue[0].phase<0.8f) {
			OBJ.Animation.frame = anim.walk;
		} else {
			OBJ.Animation.frame = anim.stay;
		}

		OBJ.Animation.setframe();
	}

	public
	void veloc_anim () {
		
		if ((GameController.Events.EventQueue.Count>0 && GameController.Events.EventQueue[0].phase<0.9f) || (OBJ.life_enable && OBJ.life<1) ) {
			OBJ.Animation.frame = anim.veloc;
		} else {
			OBJ.Animation.frame = anim.stay;
		}
		
		OBJ.Animation.setframe();
	}

	public void start_phase () {

		skip_end_phase = false;

		float rang = 15f;
		if (Mathf.Abs(GameController.CamRoot.position.x - transform.position.x)>rang ||
		    Mathf.Abs(GameController.CamRoot.position.z - transform.position.z)>rang) {

			skip_end_phase = true;
		}

		bool stop = false;

		// A hero at a door blocks the alarm check in start_phase only; end_phase still checks.
		if (GameController.GAME.level.heroS!=null && GameController.GAME.level.heroS.hit_door) {
			stop = true;
		}

		if (!skip_end_phase) {

			if (show_after.Count == 0 && isboss) {
				isboss.start_phase();//--------------------------------------boss---
			} 

			if (show_after.Count == 0 && !isboss) {
				// With skip_AI_start set, only alarmed enemies act.
				if (!GameController.GAME.skip_AI_start || (GameController.GAME.skip_AI_start && alarmed>0)) {
					AimIndicator.gameObject.active = false;

					if (!stop) {
						check_alarm();
					}

					if (alarmed>0) {
						AimIndicator.transform.position = transform.position;
						AimIndicator.show_aim();

					}
					
					
					if (alarmed==0) {
						go_patrol();
						
					} else {
						
						// When the target is already aimed at, the enemy does not move. The attack
						// is queued later by end_phase through wait_attak.
						if (AimIndicator.check_aimed(target)) {
							if (sucker_morph!=null) {
								GameController.Events.add_EV_sucker_morphing(this);
							}
							wait_attak = true;

						}
						else {

							wait_attak = false;

							// Shooting enemies always step straight toward the target. Others do
							// so half the time, since the integer Random.Range(0,2) returns 0 or
							// 1, and otherwise follow astar.
							if (shooting_aiming || UnityEngine.Random.Range(0,2)==0) {

								Vector3 v = (target.GetComponent<LevelObject>().FromPosition - transform.position).normalized;
								
								if (shooting_aiming) {

									LevelObject tobj = target.GetComponent<LevelObject>();

									// Lines up on an axis. If the target is between 0.2 and 1.2
									// away on x, the step goes along x only. The z check runs
									// second and overrides the x choice when both qualify.
									if (Mathf.Abs(tobj.ToPosition.x - transform.position.x)<1.2f) {

										if (Mathf.Abs(tobj.ToPosition.x - transform.position.x)>0.2f) {
											v = (new Vector3(tobj.ToPosition.x, tobj.ToPosition.y, transform.position.z) - transform.position).normalized;
										}
									}

									if (Mathf.Abs(tobj.ToPosition.z - transform.position.z)<1.2f) {

										if (Mathf.Abs(tobj.ToPosition.z - transform.position.z)>0.2f) {
											v = (new Vector3(transform.position.x, tobj.ToPosition.y, tobj.ToPosition.z) - transform.position).normalized;
										}
									}

								}
								
								Vector3 arrow = GameController.get_arrow(v);
								// If the chosen cell is taken, a random direction is tried. If
								// that is also taken, the enemy stays put.
								if ( GameController.GAME.get_obj(OBJ.FromPosition + arrow, OBJ) == null ) {
									OBJ.ToPosition = OBJ.FromPosition + arrow;
								} else {
									OBJ.ToPosition = OBJ.FromPosition + GameController.rnd_arrow();
									if ( GameController.GAME.get_obj(OBJ.ToPosition, OBJ) != null ) {
										OBJ.ToPosition = OBJ.FromPosition;
									}
								}
								
							} else {
								
								Vector3 apoint = GameController.GAME.astar(OBJ.FromPosition, target.GetComponent<LevelObject>(), 10);
								// Only an astar result with x greater than -1 is used.
								if (apoint.x > -1f) {
									if ( GameController.GAME.get_obj(apoint, OBJ) == null ) {
										OBJ.ToPosition = apoint;
									}
								}
							}
						}
					}
						
					if (GameController.GAME.out_of_world(OBJ.ToPosition)) {
						OBJ.ToPosition = OBJ.FromPosition;
					}	

					// grid_move_obj is called only for a real move.
					if (OBJ.ToPosition!=OBJ.FromPosition) {
						GameController.GAME.grid_move_obj(OBJ.FromPosition, OBJ.ToPosition, OBJ);
					}

				}
			}


		}

	}

	public void end_phase () {

		if (!skip_end_phase) {

			if (show_after.Count == 0 && isboss) {
				isboss.end_phase();//--------------------------------------boss---
			} 

			if (show_after.Count == 0 && !isboss) {
				// The flag is cleared even if the target has gone, so an attack is never carried
				// into a later turn.
				if (wait_attak) {
					if (target) {
						GameController.Events.add_EV_ene_attak(this, target.GetComponent<LevelObject>());
					}
					
					wait_attak = false;
				} else {

					check_alarm();

					// wait_alarm is set only when check_alarm raises a new alarm, so the effect
					// and sound play once per alarm.
					if (wait_alarm) {
						GameController.GAME.add_effect("red_alarm", transform.position + new Vector3(0, 1, 0), 1);
						GameController.GAME.play_sound("jelly_alarm", false, true);
						OBJ.switch_stretch = 1f;
						wait_alarm = false;
					}

					if (alarmed>0) {
						AimIndicator.show_aim();
					}
				}	
			}

		}
	}

	/// <summary>
	/// Repeats end_phase's alarm branch, but ignores skip_end_phase and does nothing for bosses.
	/// </summary>
	public void after_hider () {
		
		if (show_after.Count == 0 && !isboss) {

				check_alarm();

				if (wait_alarm) {
					GameController.GAME.add_effect("red_alarm", transform.position + new Vector3(0, 1, 0), 1);
					GameController.GAME.play_sound("jelly_alarm", false, true);
					OBJ.switch_stretch = 1f;

					wait_alarm = false;
				}

				if (alarmed>0) {
					AimIndicator.show_aim();
				}
			}	
		
	}

	public
	void go_patrol() {
		if (use_patrol_range) {
			
				
				Vector3 apoint = OBJ.Vstart;
				

				if (patrol_range>0) {
					// The integer Random.Range excludes its upper bound, so a patrol_range of 3
					// gives a distance of 1, 2 or 3 steps from Vstart.
					int dist = UnityEngine.Random.Range(1,patrol_range+1);
						
					apoint = OBJ.Vstart + GameController.rnd_arrow()*dist;
				}


				// Only one arrow step is taken toward the patrol point, and only if it is more
				// than 0.5 away.
				if ( (apoint - transform.position).magnitude > 0.5f) {
					Vector3 v = (apoint - transform.position).normalized;
					
					Vector3 arrow = GameController.get_arrow(v);
					OBJ.ToPosition = OBJ.FromPosition + arrow;
					
					if ( GameController.GAME.get_obj(OBJ.ToPosition, OBJ) != null ) {

						OBJ.ToPosition = OBJ.FromPosition + GameController.rnd_arrow();
					}
				}
			
		} else {
			OBJ.ToPosition = OBJ.FromPosition + GameController.rnd_arrow();
		}

		if ( GameController.GAME.get_obj(OBJ.ToPosition, OBJ) != null ) {
			OBJ.ToPosition = OBJ.FromPosition;
		}
	}

	public
	bool check_alarm() {
	
		int oldal = alarmed;
		// alarmed is a countdown lowered once per call. At 0 the target is dropped.
		if (alarmed>0) alarmed--;
		if (alarmed<1) target = null;

		foreach (LevelObject npc_obj in GameController.GAME.level.OBJS) {
			if (npc_obj.Npc>0) {

				bool new_target = false;
				if (target) {
					// Switches to any Npc object closer than the current target.
					if ( (npc_obj.ToPosition - transform.position).magnitude < (target.GetComponent<LevelObject>().ToPosition - transform.position).magnitude) {

						target = npc_obj.transform;
						new_target = true;
					}
				}
				
				if (target==null) {
					
					// Acquisition needs the object inside a square of half-width alarm_range+0.1
					// and an astar_alarm path search limited to alarm_range+2.
					if (Mathf.Abs(npc_obj.transform.position.x - transform.position.x)<alarm_range+0.1f) {
						if (Mathf.Abs(npc_obj.transform.position.z - transform.position.z)<alarm_range+0.1f) {

							if (GameController.GAME.astar_alarm(transform.position, npc_obj, alarm_range + 2, true)) {
								target = npc_obj.transform;
								new_target = true;
							}
						}
					}
					
				}
				
				// A new alarm sets the countdown to 5 only when it had run out after this call's
				// decrement.
				if (new_target && alarmed<1) {
					alarmed = 5;
					wait_alarm = true;
				}
				
			}
		}

		// A target within 3.1 on both axes raises the countdown back to 2 each call, so it never
		// expires while the target is this close.
		if (alarmed<2 & target!=null) {
			if (Mathf.Abs(target.position.x - transform.position.x)<3.1f) {
				if (Mathf.Abs(target.position.z - transform.position.z)<3.1f) {
				alarmed = 2;
				}
			}
		}

		if (target==null) {
				alarmed = 0;
		}

		// When an alarm ends, a floating patrol range re-centres patrolling on the current
		// ToPosition.
		if (oldal==1 & alarmed==0 & floating_patrol_range) {
			OBJ.Vstart = OBJ.ToPosition;
		}

		// Because & binds tighter than |, this returns true when the alarm starts (for example 0
		// to 5) or ends (1 to 0).
		if (oldal<1 & alarmed>0 || oldal==1 & alarmed==0) {
			return true;
		} else {
			return false;
		}
	
	}

	void OnDestroy() {
		
		// A trail effect is spawned only when the object is dead, with life below 1.
		if (OBJ && OBJ.life<1) {
			GameController.GAME.add_effect("bloob_trail", transform.position - new Vector3(0, 2, 0), 1);
		}
		
		GameController.GAME.level.ENES.Remove(this);



		if (OBJ && AimIndicator) {
			Destroy(AimIndicator.gameObject);
		}
	}
}
