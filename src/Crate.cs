/*
 * Holds the loot of a breakable crate and spawns it when the crate breaks. Linked crates can
 * reshuffle their contents among themselves. On destroy, if the crate's LevelObject life is below
 * one, the content is instantiated at the crate, registered in the game grid and given a box-spawn
 * phase event. If the content carries an rnd_obj, one entry from its list is chosen instead. A
 * pieces effect is played in that case as well.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class Crate : MonoBehaviour {
	public List<Crate> childs;
	public GameObject content;
	LevelObject OBJ;
	// Use this for initialization
	void Start () {
		OBJ=transform.GetComponent<LevelObject>();
		childs.RemoveAll(box => box == null);
	}
	public void shuffle_content(){
		// Each crate, this one included, gets a random content; extra crates get null, so 3 crates
		// with 2 contents leave one random crate empty.
		childs.RemoveAll(box => box == null);
		if(childs.Count>0){
			List<Crate> BOXS=new List<Crate>();
			List<GameObject> GOS=new List<GameObject>();
			BOXS.Add(this);
			if(content) GOS.Add(content);
			foreach (var BX in childs) {
				BOXS.Add(BX);
				if(BX.content) GOS.Add(BX.content);
			}
			BOXS=ShuffleBoxList(BOXS);
			GOS=ShuffleGoList(GOS);
			for (int i = 0; i < BOXS.Count; i++) {
				 
				if(i<GOS.Count)BOXS[i].content=GOS[i];
				else BOXS[i].content=null;
			}
		}
	}
	/// <summary>
	/// Draws a random remaining element each step, so the list passed in ends up empty.
	/// </summary>
	List<GameObject> ShuffleGoList(List<GameObject> source)
	{
		List<GameObject> shuffled = new List<GameObject>();
		for (int i = source.Count; i > 0; i-- ) {
			int index = UnityEngine.Random.Range(0,source.Count);
			shuffled.Add(source[index]);
			source.RemoveAt(index);
		}
		return shuffled;
	}
	List<Crate> ShuffleBoxList(List<Crate> source)
	{
		List<Crate> shuffled = new List<Crate>();
		for (int i = source.Count; i > 0; i-- ) {
			int index = UnityEngine.Random.Range(0,source.Count);
			shuffled.Add(source[index]);
			source.RemoveAt(index);
		}
		return shuffled;
	}
	// Update is called once per frame
	void Update () {
		
	}
	void OnDestroy(){
		if(content&&OBJ&&OBJ.life<1){
			
			rnd_obj RND_Source= content.GetComponent<rnd_obj>();
			GameObject RND_content=content;
			if(RND_Source){
				RND_content=null;
				if(RND_Source.RND.Count>0){
					int Min_rnd=0;
					// With the hero's life below 2 and at least two entries, index 0 is skipped;
					// for 3 entries the pick is then 1 or 2.
					if(GameController.GAME.level.heroO.life<2&&RND_Source.RND.Count>1)Min_rnd=1;
					int rnd_index=UnityEngine.Random.Range(Min_rnd,RND_Source.RND.Count);
					if(RND_Source.RND[rnd_index])RND_content=RND_Source.RND[rnd_index];
					
				}
			}
			if(RND_content){
				GameObject GO = Instantiate(RND_content, transform.position, Quaternion.identity);
				LevelObject o=GO.GetComponent<LevelObject>();
				Fobj f=GO.GetComponent<Fobj>();
				if(o){
					if(o.name=="coin"){
						o.Vstart=OBJ.Vstart;
						o.ignoreVstart=true;
					}
					GameController.GAME.grid_add_obj(GO.transform.position,o);
					o.SetPosition(GO.transform.position);
					o.phase_obj_from_box=0.8f;
					GameController.Events.add_EV_phase_obj_from_box(o);
				}
				if(f){
					GameController.GAME.grid_add_Fobj(GO.transform.position,f);
				}
			}
		
		}
		if(OBJ&&OBJ.life<1){
			GameController.GAME.add_effect("box_pieces",transform.position-new Vector3(0,1,0),20);
		}
	}



}
