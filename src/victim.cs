/*
 * Victim on the level grid that joins the hero once the hero comes near, then follows in a chain.
 * Start registers it in the level's VICTIMS list. end_phase checks whether the hero is close and
 * puts the victim at the front of the hero's victims list; start_phase moves a found victim one
 * cell toward the one ahead of it in that list. The animation methods read the phase of the first
 * queued event to pose and squash the model.
 */
using UnityEngine;
using System.Collections.Generic;

public class victim : MonoBehaviour {
	
	public bool find_hero;
	
	float event_phase;
	internal LevelObject OBJ;
	
	void Start () {
		
		if (!GameController.GAME.level.VICTIMS.Contains(this))  GameController.GAME.level.VICTIMS.Add(this);
		OBJ = transform.GetComponent<LevelObject>();
		
	}
	
	public void veloc_anim() {
		
		// Frame 10 is shown while the front event is under 0.9 phase or while the object has life
		// enabled and life below 1.
		if ((GameController.Events.EventQueue.Count > 0 && GameController.Events.EventQueue[0].phase < 0.9f) ||
		   (OBJ.life_enable && OBJ.life < 1)
		   ) OBJ.Animation.setframe(10);
			else OBJ.Animation.setframe(0);
	}
	
	public void walk_anim() {
		
		float X = 0;
		float Y = 0;
		
		float E = 0;
		// E runs from 1 down to 0 as the front event's phase goes from 0 to 1.
		if (GameController.Events.EventQueue.Count > 0) E = 1 - GameController.Events.EventQueue[0].phase;
		
		if (GameController.Events.EventQueue.Count > 0) {
			// The squash direction follows the z of the move: positive when z grows, mirrored when
			// it shrinks, and a different curve for moves at equal z.
			if (OBJ.FromPosition.z < OBJ.ToPosition.z) {
				X = Mathf.Sin((E-0.15f)*180f*Mathf.Deg2Rad);
				Y = Mathf.Cos(E*180f*Mathf.Deg2Rad);
			}
			if (OBJ.FromPosition.z > OBJ.ToPosition.z) {
				X = -Mathf.Sin((E-0.15f)*180f*Mathf.Deg2Rad);
				Y = -Mathf.Cos(E*180f*Mathf.Deg2Rad);
			}
			if (OBJ.FromPosition.z == OBJ.ToPosition.z) {
				X = Mathf.Cos((E-0.25f)*180f*Mathf.Deg2Rad);
				Y = Mathf.Sin((E*0.75f-0.25f)*180f*Mathf.Deg2Rad)*0.5f;
			}
		}
		
		// The squash scales with E, so at the end of the event the scale returns to (1, 1, 1).
		transform.GetChild(0).localScale = new Vector3(1,1,1) - new Vector3(X, 0, Y)*E*0.3f;
		
		if (GameController.Events.EventQueue.Count > 0 && GameController.Events.EventQueue[0].phase > 0.2f &&
			GameController.Events.EventQueue[0].phase < 0.8f) OBJ.Animation.setframe(12); else  OBJ.Animation.setframe(0);
	}
	
	public void start_phase() {
	
		if (find_hero & OBJ.FromPosition == OBJ.ToPosition) {
			LevelObject T;
			// A victim at the front of the list follows the hero object; every other one follows
			// the victim just before it.
			if (GameController.GAME.level.heroS.victims.IndexOf(OBJ) == 0) {
				T = GameController.GAME.level.heroO;
			} else {
				T = GameController.GAME.level.heroS.victims[GameController.GAME.level.heroS.victims.IndexOf(OBJ) - 1];
			}
			
			// It moves only when the leader's target is more than about one cell away.
			if (((T.ToPosition - transform.position).magnitude > 1.01f)) {
				//притягивание к своему герою
				Vector3 AtH = (T.FromPosition - transform.position);
				Vector3 Arr = GameController.get_arrow(AtH.normalized);
				
				// A direct one-step move toward the leader is used when check_Vto gives false for
				// that cell; otherwise a path step is asked from astar.
				if (!GameController.GAME.check_Vto(OBJ, OBJ.FromPosition + Arr)) {
					OBJ.ToPosition = OBJ.FromPosition + Arr;
					GameController.GAME.grid_move_obj(OBJ.FromPosition, OBJ.ToPosition, OBJ);
				}
				else {
					
					
					
					Vector3 C = GameController.GAME.astar(OBJ.FromPosition, T, 10);
					// An x of -1 or less from astar is treated as no step found.
					if (C.x > -1 && !GameController.GAME.check_Vto(OBJ, C)){
						OBJ.ToPosition = C;
						GameController.GAME.grid_move_obj(OBJ.FromPosition, OBJ.ToPosition, OBJ);
					}
				}
			}
		}
	}
	
	public void end_phase() {
		
		if (!find_hero && GameController.GAME.level.heroT) {
			// The hero must be within 1.5 units on both x and z.
			if (Mathf.Abs(GameController.GAME.level.heroT.position.x - transform.position.x) < 1.5f) {
				if (Mathf.Abs(GameController.GAME.level.heroT.position.z - transform.position.z) < 1.5f) {
					GameController.Player.open_victims.Add(OBJ.Vstart);
					find_hero = true;
					// Inserting at index 0 makes the new victim follow the hero directly, and the
					// one that was first now follows it.
					GameController.GAME.level.heroS.victims.Insert(0,OBJ);
					
					GameController.GAME.add_effect("blue_alarm", transform.position + new Vector3(0,1,0.5f), 1);
					OBJ.switch_stretch = 1;
					GameController.GAME.play_sound("victim_find_target", false, true);
					
				}
			}
		}
	}
	
	
	void OnDestroy() {
		// A victim destroyed with life below 1 has its start position recorded as dead.
		if (OBJ.life < 1) GameController.Player.dead_victims.Add(OBJ.Vstart);
		GameController.GAME.level.VICTIMS.Remove(this);
	}
}
