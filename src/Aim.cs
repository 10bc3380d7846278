/*
 * Draws an attack aim made of chains of marker points that follow a root transform, and answers
 * whether a target lies under it. update_aim moves the indicator to the root and picks the normal
 * or reload material. It then walks each chain part by part, querying the game grid at every point
 * to decide whether the point is shown and whether its collider is enabled. check_aimed later
 * reads which points are active. After each update the tint alpha is reset, and Update fades it
 * in, but only while the event queue is empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class Aim : MonoBehaviour {
	[Serializable]
	public class _chain_part{
		public Transform PointTransform;
		public GameObject PointObject;
		public SphereCollider PointCollider;
		public MeshRenderer PointRenderer;

	}
	[Serializable]
	public class _chain{
		public _chain_part[] Parts;
	}
	/// <summary>
	/// Chains are walked from their first part; once a part sets pass to false, every later part of
	/// that chain is hidden, since nothing sets it back to true.
	/// </summary>
	public List<_chain> chain=new List<_chain>();
	public void set_chain_material(Material M){
		foreach (var item_chain in chain) {
			foreach (var item_part in item_chain.Parts) {
				item_part.PointRenderer.material=M;
			}
		}
	}
	public Transform root;
	[Tooltip("всегда подсвечивать конечную точку для атаки, даже если там нет цели")]
	public bool force_aim=false;
	public bool show_only_last=false;
	public bool only_empty_grid=false;
	public Material mainM;
	public Material reloadM;
	public int npc=0;
	/// <summary>
	/// Starts below zero so the clamped alpha is 0; Update raises it to the 0.2 cap.
	/// </summary>
	internal float alpha_phase=-0.1f;
	/// <summary>
	/// Number of queue-free Update frames to wait before the fade begins.
	/// </summary>
	int alpha_phase_hold=0;
	public void Start(){
		if(!GameController.GAME.level.AIMS.Contains(this))GameController.GAME.level.AIMS.Add(this);
		set_chain_material(mainM);
		alpha_phase=-0.1f;
		alpha_phase_hold=2;
		set_alpha_phase();
	}
	void Update(){
		// At a deltaTime of 0.02, alpha_phase climbs 0.06 per frame from -0.1 and reaches the 0.2
		// cap on the fifth step.
		if(alpha_phase<0.2f&&GameController.Events.EventQueue.Count==0){
			if(alpha_phase_hold==0){
				alpha_phase+=Time.deltaTime*3;
				if(alpha_phase>0.2f)alpha_phase=0.2f;
			set_alpha_phase();
			}else{
				alpha_phase_hold--;
			}
		}

	}
	/// <summary>
	/// Only active points count, so the answer reflects the last update_aim.
	/// </summary>
	public bool check_aimed(Transform Target){
		foreach (var item_chain in chain) {
			foreach (var item_part in item_chain.Parts) {
				if(item_part.PointObject.active){
					LevelObject atack_target=GameController.GAME.get_obj(item_part.PointTransform.position, null);
					if(atack_target&&atack_target.transform==Target)return true;
				}
			}
		}
		return false;
	}
	public void update_aim(bool only_active){
		if(!only_active||(only_active&&gameObject.active)){
			transform.position=root.position;
			bool reload=false;
			// An empty count on the hero's current item switches to the reload material, and no
			// point then gets an enabled collider.
			if(npc>0){
				if(GameController.GAME.level.heroS.items[GameController.GAME.level.heroS.cur_item].count<1){
					reload=true;
				}

			}
			if(reload){
				set_chain_material(reloadM);
			}else{
				set_chain_material(mainM);
			}
			alpha_phase=-0.1f;
			alpha_phase_hold=2;
			set_alpha_phase();
			foreach (var item_chain in chain) {
				bool pass=true;
				bool already_show=false;
				foreach (var item_part in item_chain.Parts) {
					if(GameController.GAME.out_of_world(item_part.PointTransform.position))pass=false;
					LevelObject under=GameController.GAME.get_obj(item_part.PointTransform.position, null);
					if(pass&&under){
						// A grid object flagged aiming with the same npc value blocks the chain
						// unless force_aim or only_empty_grid is set. A different one is
						// highlighted unless it is named wall while force_aim is off.
						if(under.aiming){
							if(npc==under.Npc){
								if(!force_aim&&!only_empty_grid){
									pass=false;
								}
							}else if((under.name!="wall")||(under.name=="wall"&&force_aim)){
								already_show=true;
							}else{pass=false;
							}
							// Under force_aim, an immovable aim blocker with Npc 0 on any part
							// before the last stops the chain.
							if(force_aim&&(item_part!=item_chain.Parts[item_chain.Parts.Length-1]&&(under.aim_block&&!under.moveable&&force_aim&&under.Npc==0 || under.aim_block&&!under.moveable&&force_aim&&only_empty_grid&&under.Npc==0||under.aim_block&&!only_empty_grid&&!force_aim))){
								pass=false;
							}
						}else if(npc>0){
							// Immovable aim blockers always stop the chain here; movable ones stop
							// it only when force_aim and only_empty_grid are both off.
							if((under.aim_block&&!under.moveable&&!only_empty_grid&&force_aim || under.aim_block&&!under.moveable&&only_empty_grid||under.aim_block&&!only_empty_grid&&!force_aim))pass=false;
						}else if(under.aim_block&&under.Npc<1){
							pass=false;
						}
					}
					if(pass){
						// With force_aim, only the last part of a chain is highlighted, and not
						// even that when only_empty_grid is set and the cell is occupied.
						if(force_aim){
							if(item_part!=item_chain.Parts[item_chain.Parts.Length-1]){
								already_show=false;
							}else{
								already_show=true;
								if(only_empty_grid&&under)already_show=false;
							}
						}
						if(already_show&&!reload){
							set_col(item_part.PointCollider,true);
							item_part.PointObject.active=true;
							// A highlighted hit on an aim blocker or a wall ends the chain after
							// this point.
							if(under&&under.aim_block||(under&&under.name=="wall")){
								pass=false;
							}
						}else{
							set_col(item_part.PointCollider,false);
							// Passing but unhighlighted points stay visible as a path, except
							// under force_aim.
							if(force_aim){
								item_part.PointObject.active=false;
							}else{
								item_part.PointObject.active=true;
							}

						}
					}else{
						item_part.PointObject.active=false;
					}
				}
			}
		}
	}
	public void show_aim(){
		update_aim(false);
		gameObject.active=true;
	}

	void set_col(SphereCollider SC,bool enabled){
		if(SC)SC.enabled=enabled;
	}
	/// <summary>
	/// Alpha is the clamped phase times 3 for an enabled collider, 0.25 for a disabled one and 0.75
	/// with no collider; at 0.2 these give 0.6, 0.05 and 0.15.
	/// </summary>
	public void set_alpha_phase(){
		foreach (var item_chain in chain) {
			foreach (var item_part in item_chain.Parts) {
				Color col=item_part.PointRenderer.material.GetColor("_TintColor");
				if(item_part.PointCollider&&item_part.PointCollider.enabled){
					item_part.PointRenderer.material.SetColor("_TintColor",new Color(col.r,col.g,col.b,Mathf.Clamp01(alpha_phase)*3));
				}else if(item_part.PointCollider){
					item_part.PointRenderer.material.SetColor("_TintColor",new Color(col.r,col.g,col.b,Mathf.Clamp01(alpha_phase)*0.25f));
				}else{
					item_part.PointRenderer.material.SetColor("_TintColor",new Color(col.r,col.g,col.b,Mathf.Clamp01(alpha_phase)*0.75f));
				}
				
			}
		}
	}
	void OnDestroy(){
		GameController.GAME.level.AIMS.Remove(this);
	}
}
