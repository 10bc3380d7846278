/*
 * Picks which of 16 hole-edge meshes a tile shows, from which of its four orthogonal neighbours
 * are also holes, and keeps the tile in the level's HOLES list while it exists. add_this_hole
 * takes the tile's object out of the level's object list and makes every hole in the surrounding
 * 3x3 block redraw. rebuild_hole finds neighbours through the level grid, while rebuild_hole_ed
 * scans every loaded HoleTile by position.
 */
using UnityEngine;
using System.Collections.Generic;

public class HoleTile : MonoBehaviour {

	/// <summary>
	/// Needs at least 16 entries: one mesh stays active per neighbour pattern, holes[unit-1], and
	/// the rest are hidden.
	/// </summary>
	public GameObject[] holes;

	void Awake () {
		GameController.GAME.level.HOLES.Add(this);
	}

	void Start () {

	}

	void Update () {

	}

	public void add_this_hole() {
		GameController.GAME.level.OBJS.Remove(GetComponent<LevelObject>());

		for(int X=-1;X<2;X++)
			for(int Z=-1;Z<2;Z++)
			{
				LevelObject G = GameController.GAME.get_obj(transform.position + new Vector3(X,0,Z), null);
				if(G && G.is_hole) {G.is_hole.rebuild_hole();}
			}
	}

	public void rebuild_hole() {

		bool xm = get_hole(transform.position + new Vector3(-1,0,0));
		bool xp = get_hole(transform.position + new Vector3( 1,0,0));
		bool zp = get_hole(transform.position + new Vector3( 0,0, 1));
		bool zm = get_hole(transform.position + new Vector3( 0,0,-1));

		int unit = shape_index(xm, xp, zp, zm);

		for(int i=0;i<16;i++) {if(i == unit-1) {holes[i].active = true;} else {holes[i].active = false;}}
	}

	public void rebuild_hole_ed()
	{
		bool xm = get_hole_ed(transform.position + new Vector3(-1,0,0));
		bool xp = get_hole_ed(transform.position + new Vector3(1,0,0));
		bool zp = get_hole_ed(transform.position + new Vector3(0,0,1));
		bool zm = get_hole_ed(transform.position + new Vector3(0,0,-1));

		int unit = shape_index(xm, xp, zp, zm);

		for(int i=0;i<16;i++) {if(i == unit-1) {holes[i].active = true;} else {holes[i].active = false;}}
	}

	/// <summary>
	/// Each of the 16 neighbour combinations matches exactly one test, so the result is always 1 to
	/// 16. For example, holes only on the +x and -z sides give 1, which enables holes[0].
	/// </summary>
	int shape_index(bool xm, bool xp, bool zp, bool zm) {
		int unit = 0;
		if(!xm &  xp & !zp &  zm) {unit = 1;}
		if( xm &  xp & !zp &  zm) {unit = 2;}
		if( xm & !xp & !zp &  zm) {unit = 3;}
		if(!xm &  xp &  zp &  zm) {unit = 4;}
		if(!xm & !xp & !zp & !zm) {unit = 5;}
		if( xm & !xp &  zp &  zm) {unit = 6;}
		if(!xm &  xp &  zp & !zm) {unit = 7;}
		if( xm &  xp &  zp & !zm) {unit = 8;}
		if( xm & !xp &  zp & !zm) {unit = 9;}
		if(!xm & !xp & !zp &  zm) {unit = 10;}
		if(!xm & !xp &  zp &  zm) {unit = 11;}
		if(!xm & !xp &  zp & !zm) {unit = 12;}
		if(!xm &  xp & !zp & !zm) {unit = 13;}
		if( xm &  xp & !zp & !zm) {unit = 14;}
		if( xm & !xp & !zp & !zm) {unit = 15;}
		if( xm &  xp &  zp &  zm) {unit = 16;}
		return unit;
	}

	public bool get_hole(Vector3 pos) {
		if(!GameController.GAME.out_of_world(pos)) {
			LevelObject b = GameController.GAME.get_obj(pos, null);
			if(b && b.is_hole) {return true;}
		}

		return false;
	}

	public bool get_hole_ed(Vector3 pos) {
		HoleTile[] ho = FindObjectsOfType(typeof(HoleTile)) as HoleTile[];
		// A tile counts as a neighbour when its x/z position lies within 0.2 of pos; height is
		// ignored.
		foreach(HoleTile H in ho) {if(new Vector2(H.transform.position.x-pos.x, H.transform.position.z-pos.z).magnitude < 0.2f) {return true;}}
		return false;
	}

	void OnDestroy() {GameController.GAME.level.HOLES.Remove(this);}
}
