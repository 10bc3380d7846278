/*
 * Each wall tile picks one of sixteen child meshes to match which of its four grid neighbours
 * (west, east, north, south, one unit apart on X/Z) are also walls. In play, rebuild_wall asks
 * GameController through get_wall. In the editor, rebuild_wall_ed scans every Wall in the scene
 * through get_wall_ed. A wall registers in the level's WALLS list on Awake and leaves it on
 * destroy. When it is destroyed with no life left, it spawns effects and rebuilds its eight
 * surrounding walls.
 */
using UnityEngine;

public class Wall : MonoBehaviour {
	public GameObject[] walls;
	/// <summary>
	/// Set in Start. If the object is destroyed before Start runs, it stays null and OnDestroy
	/// skips the effects and the neighbour rebuild.
	/// </summary>
	LevelObject OBJ;
	
	void Awake()
	{
		GameController.GAME.level.WALLS.Add(this);
	}
	
	void Start () {
		OBJ = GetComponent<LevelObject>(); 
	}
	public void rebuild_wall()
	{
		bool west = get_wall(transform.position+new Vector3(-1,0,0));
		bool east = get_wall(transform.position+new Vector3(1,0,0));
		bool north = get_wall(transform.position+new Vector3(0,0,1));
		bool south = get_wall(transform.position+new Vector3(0,0,-1));
		
		// The sixteen checks cover all sixteen west/east/north/south combinations exactly once, so
		// src always ends between 1 and 16. For example, walls to the west and east only give src
		// 14, which turns on walls[13].
		int src = 0;
		if(west == false && east == true && north == false && south == true) src = 1;
		if(west == true && east == true && north == false && south == true) src = 2;
		if(west == true && east == false && north == false && south == true) src = 3;
		if(west == false && east == true && north == true && south == true) src = 4;
		if(west == false && east == false && north == false && south == false) src = 5;
		if(west == true && east == false && north == true && south == true) src = 6;
		if(west == false && east == true && north == true && south == false) src = 7;
		if(west == true && east == true && north == true && south == false) src = 8;
		if(west == true && east == false && north == true && south == false) src = 9;
		if(west == false && east == false && north == false && south == true) src = 10;
		if(west == false && east == false && north == true && south == true) src = 11;
		if(west == false && east == false && north == true && south == false) src = 12;
		if(west == false && east == true && north == false && south == false) src = 13;
		if(west == true && east == true && north == false && south == false) src = 14;
		if(west == true && east == false && north == false && south == false) src = 15;
		if(west == true && east == true && north == true && south == true) src = 16;
		// Turns on exactly one child, walls[src-1], and turns off the rest, so walls needs at
		// least sixteen entries.
		for(int i=0;i<16;i++)
		{
			if(i == src-1)
			walls[i].active = true;
			else
			walls[i].active = false;
		}
	}
	
	public void rebuild_wall_ed()	// editor icin
	{
		bool west = get_wall_ed(transform.position+new Vector3(-1,0,0));
		bool east = get_wall_ed(transform.position+new Vector3(1,0,0));
		bool north = get_wall_ed(transform.position+new Vector3(0,0,1));
		bool south = get_wall_ed(transform.position+new Vector3(0,0,-1));
		
		// Uses the same mapping as rebuild_wall; only the neighbour test differs.
		int src = 0;
		if(west == false && east == true && north == false && south == true) src = 1;
		if(west == true && east == true && north == false && south == true) src = 2;
		if(west == true && east == false && north == false && south == true) src = 3;
		if(west == false && east == true && north == true && south == true) src = 4;
		if(west == false && east == false && north == false && south == false) src = 5;
		if(west == true && east == false && north == true && south == true) src = 6;
		if(west == false && east == true && north == true && south == false) src = 7;
		if(west == true && east == true && north == true && south == false) src = 8;
		if(west == true && east == false && north == true && south == false) src = 9;
		if(west == false && east == false && north == false && south == true) src = 10;
		if(west == false && east == false && north == true && south == true) src = 11;
		if(west == false && east == false && north == true && south == false) src = 12;
		if(west == false && east == true && north == false && south == false) src = 13;
		if(west == true && east == true && north == false && south == false) src = 14;
		if(west == true && east == false && north == false && south == false) src = 15;
		if(west == true && east == true && north == true && south == true) src = 16;
		for(int i=0;i<16;i++)
		{
			if(i == src-1)
			walls[i].active = true;
			else
			walls[i].active = false;
		}
	}
	
	
	public bool get_wall(Vector3 pos)
	{
		// Positions outside the world never count as walls, so edge tiles treat that side as open.
		if(!GameController.GAME.out_of_world(pos))
		{
			LevelObject Ob = GameController.GAME.get_obj(pos, null);
			if(Ob)
			if(Ob.is_wall)
			return true;
		}
		return false;
	}
	
	public bool get_wall_ed(Vector3 pos)
	{
		// Searches the whole scene on each call, so one rebuild does four full scans. Only the X/Z
		// offset is compared, so height is ignored, and any Wall within 0.2 counts.
		Wall[] Ws = FindObjectsOfType(typeof(Wall)) as Wall[];
		foreach(Wall W in Ws)
		{
			Vector2 xz = new Vector2(W.transform.position.x - pos.x,W.transform.position.z - pos.z);
			if(xz.magnitude < 0.2f)
			return true;
		}
		return false;
	}
	
	void OnDestroy()
	{
		// Effects, removal from OBJS and the neighbour rebuild happen only for a wall whose life
		// has run out with life_enable set. WALLS removal below happens on every destroy.
		if(OBJ)
		if(OBJ.life < 1)
		if(OBJ.life_enable)
		{
			
			GameController.GAME.add_effect("dust",transform.position+new Vector3(0,1.25f,0),7);	
			GameController.GAME.add_effect("crack_wall_pieces",transform.position-new Vector3(0,1,0),20);	
			GameController.GAME.level.OBJS.Remove(GetComponent<LevelObject>());
			// Visits all eight surrounding cells, diagonals included, and skips the wall's own
			// cell.
			for(int z = -1;z<2;z++)
			for(int x = -1;x<2;x++)
			if(!(z==0 & x == 0))
			{
				LevelObject Ob = GameController.GAME.get_obj(transform.position + new Vector3(x,0,z), null);
				if(Ob)
				if(Ob.is_wall)
				Ob.is_wall.rebuild_wall();
			}			
		}

		GameController.GAME.level.WALLS.Remove(this);
	}
}
