/*
 * Runs the turn-based grid game in a Unity scene. It loads level scenes additively, builds a cell
 * grid from the level's objects, steers the hero from joystick and tap input, and queues each turn
 * as named events for the events component. set_all publishes shared references as static fields,
 * so other components can reach this controller and its peers. A load goes through load_level,
 * which queues the load through the events component, and load_level_go, which swaps the scene and
 * sets prepare_level_request; Update then calls prepare_level, which arms first_end_phase for the
 * level's opening events. build_grid aligns the level so world x and z equal cell indices, and
 * every grid helper, path search, push and pickup relies on that alignment.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

public class GameController : MonoBehaviour {

	/// <summary>
	/// Filled in Awake from the children of effects_pool. add_effect looks effects up here by name,
	/// and clear_level clears every one.
	/// </summary>
	public List <ParticleSystem> effects = new List <ParticleSystem> ();

	public Font cur_font;
	
	[Serializable]
	public class _audio {
		public bool cutscene_ambient;
		public AudioSource ambient;
		public float max_ambient_volume = 1f;
		public List <AudioClip> Aclip = new List <AudioClip>();
		
		public AudioSource[] Asource;
		public List <GameObject> GO = new List <GameObject>();
	}
	public _audio audio;
	
	public Transform effects_pool;
	
	[Serializable]
	public class _curves {
		public AnimationCurve phase_go;
		public AnimationCurve phase_go_ene;
		public AnimationCurve phase_veloc;
		public AnimationCurve phase_obj_from_box;
		public AnimationCurve copter_evacuation_x;
		public AnimationCurve copter_evacuation_z;
		public AnimationCurve sucker_jump;
		public AnimationCurve jetpack;
		public AnimationCurve show_ene;
		public AnimationCurve NUIgroup_scx;
		public AnimationCurve NUIgroup_scy;
		public AnimationCurve NUIgroup_scx_end;
		public AnimationCurve NUIgroup_scy_end;
		public AnimationCurve copter_rope;
	}
	public _curves curves;
	
	[Serializable]
	public class GridCell {
		public int Score;
		public int GridX;
		public int GridZ;
	
		public List <LevelObject> objs = new List <LevelObject> ();
		public List <Fobj> Fobjs = new List <Fobj> ();
	}
	
	[Serializable]
	public class _level {
		public bool cinematic_mod;
		
		public color_theme Menu_theme;
		
		public Transform border_L;
		public Transform border_R;
		public Transform border_U;
		public Transform border_D;
		
		public int LevelNumber;
		
		public level lvl;
		
		public Transform heroT;
		public PlayerController heroS;
		public LevelObject heroO;

		public bool start_from_menu = true;
		
		public List <LevelObject> OBJS;
		public List <Fobj> FOBJS;
		
		public List <Aim> AIMS;

		public List <Enemy> ENES;
		
		public List <victim> VICTIMS;
		public List <hider> HIDERS;

		public List <battery> BATTERYS;

		public List <PuzzleGate> GATES;

		public List <Fobj> CHARGINGPS;
		
		public List <Fobj> BATTERYPS;
		
		public List <Fobj> BROKEN_PLACE;
		
		public List <trigger> TRIGGERS;
		
		public List <Wall> WALLS;
		public List <HoleTile> HOLES;
		
		public List <LevelObject> ALL_OBJS;
		
		public List <Transform> DAILY_CP;
		
		public string name = string.Empty;
		
		/// <summary>
		/// A single-cell placeholder until build_grid sizes the grid to the level's extent.
		/// </summary>
		public  GridCell[,] grid = new GridCell [1,1];
	}
	public _level level;
	
	/// <summary>
	/// Copies the inspector-assigned references in shares into the static fields, so other code can
	/// reach them as GameController.X. Awake calls it, and OnApplicationFocus calls it again when
	/// the static CamRoot is unset.
	/// </summary>
	public void set_all(){
		GAME = shares.GAME;
		CamRoot = shares.CamRoot;
		Editor = shares.ed;
		Joystick = shares.JS;
		Events = shares.EV;
		Cam = shares.Cam;
		Interface = shares.NUI;
		DebugTools = shares.DBG;
		Player = shares.PL;
		Uads = shares.Uads;
		AdMob = shares.AdMob;
		SaveLoad = shares.SL;
		LINKS = shares.LINKS;
		Purchaser = shares.IAP;
		ANAL = shares.ANAL;
		FpsSettings = shares.SFPS;		
	}

	/// <summary>
	/// Prepares every cell for astar. It marks a cell -1 (open), or -2 if it holds at least one
	/// object that is neither moveable nor hidden from get_obj. The flood in astar never enters a
	/// -2 cell.
	/// </summary>
	void clear_astar () {
		GridCell this_cell;
		
		GridCell [,] grid = level.grid;
		
		int count_X = grid.GetLength(0);
		int count_Z = grid.GetLength(1);			
		
		for (int I = 0; I < count_X; I++){
			for (int K = 0; K < count_Z; K++){		
				this_cell = grid[I,K];
				this_cell.Score = -1;
				
				foreach (LevelObject OBJ in this_cell.objs){
					if (OBJ.moveable == false && OBJ.hide_from_get_obj == false ){
						this_cell.Score = -2;
						break;
					}
				}				
			}
		}		
	}
	
	public color_theme[] color_themes;
	public _chars[] CHARS;
	
	[ Serializable  ]
	public class _chars {
		public string name = string.Empty;
		public Material skin;
		public int cost = 50;
		public int opened_after = -1;
		public bool opened = false;
		public bool only_purchase = false;
		public bool infinity_shotgun_powerUP = false;
		
		/// <summary>
		/// Range limits the four daily maxima to 1..3 only in the inspector; values assigned from
		/// code are not clamped.
		/// </summary>
		[Header("-daily-")]
		[Range(1,3)]
		public int max_health = 1;
		[Range(1,3)]
		public int max_shotgun = 1;
		[Range(1,3)]
		public int max_grenade = 1;
		[Range(1,3)]
		public int max_jetpack = 1;
		
	}
	
	/// <summary>
	/// Builds a random permutation by repeatedly moving a random remaining element out of source,
	/// so source is empty when the method returns. Example: source [A,B,C] with draws 1, 0, 0 gives
	/// copy [B,A,C] and leaves source [].
	/// </summary>
	public List<_chars> ShuffleCharList( List<_chars> source) {
        var copy = new List<_chars>();
		int count = source.Count;
		int rnd;
		
		for(int I = 0; I < count; I++)
		{
			// Integer Range excludes its upper bound, so rnd is always a valid index into the
			// shrinking list.
			rnd = UnityEngine.Random.Range(0, source.Count);
			copy.Add(source[rnd]);
			source.RemoveAt(rnd);
		}
		return copy;
    }
	
	/// <summary>
	/// Reports whether Oto can be reached from Vfrom in at most search_depth orthogonal steps. It
	/// runs the same breadth-first flood as astar, with its own blocking rule, and returns only
	/// reachability. A start outside the grid returns false at once.
	/// </summary>
	public bool astar_alarm (Vector3 Vfrom, LevelObject Oto, int search_depth, bool ignor_water){
		if ( !GAME.out_of_world(Vfrom) ){
			
			GridCell this_cell;
			
			GridCell [,] grid = level.grid;
			
			int count_X = grid.GetLength(0);
			int count_Z = grid.GetLength(1);			
			
			for (int I = 0; I < count_X; I++){
				for (int K = 0; K < count_Z; K++){		
					this_cell = grid[I,K];
					this_cell.Score = -1;
					
					foreach (LevelObject OBJ in this_cell.objs){
						// The blocking rule differs from clear_astar. A non-moveable visible
						// object must also have aim_block set to block, and, unless ignor_water is
						// true, any object named "hole" blocks the cell as well.
						if ( (OBJ.moveable == false && OBJ.hide_from_get_obj == false && OBJ.aim_block) ||  (OBJ.name == "hole" && ignor_water == false) ){
							this_cell.Score = -2;
							break;
						}
					}				
				}
			}			
			
			
			
			int X = Mathf.RoundToInt(Vfrom.x);
			int Z = Mathf.RoundToInt(Vfrom.z);
			
			List <GridCell> this_list= new List <GridCell>();
			// Score 0 keeps the start from being re-entered. X and Z are valid indices here
			// because the out_of_world test has just passed.
			level.grid[X,Z].Score = 0;
			this_list.Add(level.grid[X,Z]);
			
			int next_X = 0;
			int next_Z = 0;

			for (int I = 1; I < search_depth + 1; I++){
				List <GridCell> new_this_list = new List<GridCell>();
				
				foreach ( GridCell _this in this_list){
					for (int a = 0; a < 4; a++){
						next_X = _this.GridX;
						next_Z = _this.GridZ;
						if (a == 0)next_X++;
						if (a == 1)next_X--;
						if (a == 2)next_Z++;
						if (a == 3)next_Z--;
											
						if (next_X  > - 1 && next_X  < level.grid.GetLength(0) && next_Z  > - 1 && next_Z  < level.grid.GetLength(1)){
							if (level.grid[next_X, next_Z].Score == -1){
								level.grid[next_X, next_Z].Score = I;
								new_this_list.Add(level.grid[next_X, next_Z]);
							}
							
							// The target test runs on every in-bounds neighbour, including blocked
							// or already scored ones. Oto is therefore found as soon as it is
							// adjacent to the frontier, even if its own cell is blocked.
							if ( level.grid[next_X, next_Z].objs.Contains(Oto) ){
								return true;
							}	
						}						
					}
				}
				this_list = new_this_list;
			}			
		}
		
		return false;				
	}	
	
	/// <summary>
	/// Returns the cell one step from Vfrom on a shortest orthogonal path toward Oto, as (GridX, 0,
	/// GridZ). It returns (-1,-1,-1) when Vfrom is off the grid or Oto is more than search_depth
	/// steps away. It floods scores outward using clear_astar's blocking rule, then walks back from
	/// Oto through decreasing scores. The returned cell's Score becomes -9 and stays so until the
	/// next clear.
	/// </summary>
	public Vector3 astar (Vector3 Vfrom, LevelObject Oto, int search_depth){
		if ( !GAME.out_of_world(Vfrom) ){
			
			clear_astar();
			
			int X = Mathf.RoundToInt(Vfrom.x);
			int Z = Mathf.RoundToInt(Vfrom.z);
			
			List <GridCell> this_list= new List <GridCell>();
			level.grid[X,Z].Score = 0;
			this_list.Add(level.grid[X,Z]);
			
			int path = -1;
			int next_X = 0;
			int next_Z = 0;

			for (int I = 1; I < search_depth + 1; I++){
				List <GridCell> new_this_list = new List<GridCell>();
				
				foreach ( GridCell _this in this_list){
					for (int a = 0; a < 4; a++){
						next_X = _this.GridX;
						next_Z = _this.GridZ;
						if (a == 0)next_X++;
						if (a == 1)next_X--;
						if (a == 2)next_Z++;
						if (a == 3)next_Z--;
											
						if (next_X  > - 1 && next_X  < level.grid.GetLength(0) && next_Z  > - 1 && next_Z  < level.grid.GetLength(1)){
							if (level.grid[next_X, next_Z].Score == -1){
								level.grid[next_X, next_Z].Score = I;
								new_this_list.Add(level.grid[next_X, next_Z]);
							}
							
							if ( level.grid[next_X, next_Z].objs.Contains(Oto) ){
								// path is the pass in which Oto was seen, which is its distance.
								// The three breaks leave next_X and next_Z on Oto's cell, which is
								// where the walk-back starts.
								path = I;
								break;
							}	
						}						
					}
					if (path > -1){
						break;
					}
				}
				if (path > -1){
					break;
				}
				this_list = new_this_list;
			}
			
			if (path > -1){			
				GridCell this_point = level.grid[next_X ,next_Z ];
				
				for (int I = path; I > 0; I--){
					// The random starting direction is advanced once before use and decides which
					// of several equally short predecessors is taken, so ties vary between calls.
					int start = UnityEngine.Random.Range(0,4);
					for (int a = 0; a < 4; a++){
						next_X = this_point.GridX;
						next_Z = this_point.GridZ;

						start++;
						if (start > 3) start = 0;
						
						if (start == 0)next_X++;
						if (start == 1)next_X--;
						if (start == 2)next_Z++;
						if (start == 3)next_Z--;

					
						if (next_X  > - 1 && next_X  < level.grid.GetLength(0) && next_Z  > - 1 && next_Z  < level.grid.GetLength(1) && level.grid[next_X, next_Z].Score == I){
							this_point = level.grid[next_X, next_Z];
							break;
						}	

					
					}
				}
				
				this_point.Score = -9;
				return new Vector3 (this_point .GridX, 0, this_point .GridZ);
			}			
		}
		
		// Sentinel meaning no step. Callers must compare against (-1,-1,-1), which lies outside
		// the grid because cell indices start at 0.
		return new Vector3 (-1,-1,-1);				
	}	
	
	public _share_objs share_objs;
	/// <summary>
	/// Scene objects shared by the menu and the levels. hide_share_objs, prepare_main_menu,
	/// build_grid and the loaders switch them on and off.
	/// </summary>
	[Serializable] public class _share_objs {
		public Transform copter_big;
		public GameObject jelly_wave;
		internal float jelly_wave_z;
		public GameObject rain;
		public AudioSource copter_loop;
		public GameObject menu_water;
	}
	
	[Serializable]
	public class _levels_group{
		public string name;
		public bool in_developing = false;
		public Color lable_color;
		
		public string[]  levels = new string [25];
		
		public int[]    victim_block = new int [25];
		public bool[]   rate_ask = new bool [25];
		
		[Space(10)]
		public int[]    victim_max = new int [25];
		public int[]    victim_opened = new int [25];
		
		public int[]    coin_max = new int [25];
		public int[]    coin_opened = new int [25];
	}
	public _levels_group[] levels_group;
	
	/// <summary>
	/// Set by Start when a level scene was already open at launch. When first_end_phase reaches 0,
	/// Update either leaves that scene for the menu or reloads it, then clears this flag.
	/// </summary>
	bool unload_on_start = false;
	/// <summary>
	/// A frame countdown that prepare_level sets to 2. Update decrements it and runs the
	/// start-of-level step when it reaches 0, and control_hero ignores input until then.
	/// </summary>
	int first_end_phase = 0;
	/// <summary>
	/// Set by control_hero when a tap attack uses the item named jetpack.
	/// </summary>
	internal bool skip_AI_start;

	/// <summary>
	/// Collects the particle systems under effects_pool before add_effect can be called, then
	/// publishes the statics. It turns emission off, so particles come only from the explicit Emit
	/// calls in add_effect.
	/// </summary>
	void Awake () {
		
		foreach (Transform effect in effects_pool) {
			effects.Add(effect.GetComponent  <ParticleSystem >());
		}

		set_all();		
		
		foreach (ParticleSystem effect in effects) {
			effect.enableEmission = false;
		}
		
	}
		
	/// <summary>
	/// Frames left before prepare_level runs; load_level_go sets it to 2. While it is non-zero,
	/// Update skips the turn logic, so prepare_level searches the scene only after
	/// LoadLevelAdditive has had frames to finish.
	/// </summary>
	int  prepare_level_request = 0;
	/// <summary>
	/// Clears per-level leftovers: it hides the tutorial prompts, stops copter_loop and removes
	/// live particles, so none of them carry into the next level.
	/// </summary>
	void clear_level () {
		Interface.tutor_move.active = false;
		Interface.tutor_attak.active = false;
		Interface.tutor_item.gameObject.active = false;

		GAME.share_objs.copter_loop.Stop();		
		
		foreach (ParticleSystem effect in effects) {
			effect.Clear();
		}
	}
	
	[Serializable ]
	public class _shares{
		public GameController GAME;
		public Transform CamRoot;
		public _editor ed;
		public joystick JS;
		public events EV;
		public Camera Cam;
		public GameUi NUI;
		public debug DBG;
		public player PL;
		public my_UnityAds Uads;
		public AdMobAds AdMob;
		public save_load SL;
		public links LINKS;
		public Purchaser IAP;
		public analytic ANAL;
		public set_fps SFPS;
	}
	public _shares shares;
	
	public static GameController GAME;
	public static Transform CamRoot;
	public static Camera Cam;
	public static _editor Editor;
	public static joystick Joystick;
	public static events Events;
	public static GameUi Interface;
	public static debug DebugTools;
	public static player Player;
	public static my_UnityAds Uads;
	public static AdMobAds AdMob;
	public static save_load SaveLoad;
	public static links LINKS;
	public static Purchaser Purchaser;
	public static analytic ANAL;
	public static set_fps FpsSettings;
	
	internal float cam_shake;
	
	/// <summary>
	/// If the static CamRoot is unset when focus changes, the statics are republished from shares.
	/// </summary>
	void  OnApplicationFocus () {
		if (!CamRoot){
			set_all();	
		}
 	}
	
	/// <summary>
	/// Chooses between the menu and a level at launch. A level scene already in the hierarchy is
	/// still prepared here so its objects register, and Update later replaces it. When no level is
	/// open and start_from_first_lvl is set, start_from_menu is cleared; prepare_level then finds
	/// no level and requests a load.
	/// </summary>
	void Start () {
		
		level.lvl = FindObjectOfType(typeof(level)) as level;
		if (level.lvl){
			unload_on_start = true;
		}
		
		if (Player.start_from_first_lvl == true && unload_on_start == false ){
			level.start_from_menu = false;
		}		
		
		Destroy (Editor.cursor.gameObject);
		

		hide_share_objs();
		
		if (level.start_from_menu) {
			if (unload_on_start){
				prepare_level();
			}else{
				Events.add_EV("EV_fade_off", false);
			}

			Interface.show_group("main_menu");
			prepare_main_menu();
		}else{
			prepare_level();
		}
		
		share_objs.jelly_wave.active = false;
		
		Player.prepare_daily();
	}
	
	/// <summary>
	/// Applies Menu_theme when one is set, hides the four borders that build_grid places around a
	/// level, and shows menu_water, which build_grid hides again.
	/// </summary>
	void prepare_main_menu () {
		if (level.Menu_theme){
			level.Menu_theme.apply_theme();
		}
		
		level.border_L.gameObject.active = false;
		level.border_D.gameObject.active = false;
		level.border_U.gameObject.active = false;
		level.border_R.gameObject.active = false;	
		
		share_objs.menu_water.active =true;
		
	}
	
	/// <summary>
	/// Runs once a level scene is present, or requests a load when none is found. It registers
	/// every LevelObject through add_to_G_OBJS and adds every Fobj to FOBJS without duplicates,
	/// builds the grid, and applies the level's item switches to the hero. For daily levels it
	/// rebuilds walls and holes and may restore the hero from Player. It ends by snapping the
	/// camera to the hero and starting the first_end_phase countdown.
	/// </summary>
	void  prepare_level () {
		Interface.tutor_item.gameObject.active = false;
		Interface.tutor_move.active = false;
		Interface.tutor_attak.active = false;
		
		level.lvl = FindObjectOfType(typeof(level)) as level;
		
		if (level.lvl){
			Interface.show_group ("game_level");
			
			
			if (level.lvl.is_daily){
				Player.CurDailyStartDate = System.DateTime.Now;
				level.lvl.build_daily();
			}
			
			level.name = level.lvl.gameObject.scene.name;
			
			// The hero's transform and LevelObject are cached together. The code below uses heroS
			// and heroT without checks, so a level scene needs a PlayerController.
			level.heroS = FindObjectOfType(typeof(PlayerController)) as PlayerController;
			if (level.heroS){
				level.heroT = level.heroS.transform;
				level.heroO = level.heroT.GetComponent <LevelObject>();
			}
			
			LevelObject [] all_objs = FindObjectsOfType(typeof(LevelObject)) as LevelObject [];
			
			Fobj [] all_Fobjs = FindObjectsOfType(typeof(Fobj)) as Fobj [];
			
			foreach (LevelObject OBJ in all_objs){
				OBJ.add_to_G_OBJS();
			}
			
			foreach (Fobj FOBJ in all_Fobjs){
				if (!level.FOBJS.Contains(FOBJ)){
					level.FOBJS.Add(FOBJ);
				}
			}
				
			// build_grid must run after FOBJS is filled and the objects have registered, because
			// it sizes the grid from them and reads level.OBJS[0].
			build_grid ();
			Player.set_global();
			
			// Each item's enable flag comes from the level; item_I must find these three names
			// among the hero's items.
			int item_index = level .heroS.item_I ("shotgun");
			level .heroS.items[item_index].enable = level .lvl.enable_shotgun;
			
			item_index = level .heroS.item_I ("grenade");
			level .heroS.items[item_index].enable = level .lvl.enable_grenade;
			
			item_index = level .heroS.item_I ("jetpack");
			level .heroS.items[item_index].enable = level .lvl.enable_jetpack;
			
			if (Player.use_checkpoint){
				Player.load_checkpoint();
			}
			
			if ( level.lvl.is_daily) {
				
				foreach (Wall WALL in level.WALLS){
					WALL.rebuild_wall();
				}
				
				foreach (HoleTile HOLE in level.HOLES){
					HOLE.rebuild_hole();
				}
				
				GAME.level.ALL_OBJS = new List<LevelObject>();
				
				// Continuing a daily run: the hero is placed at Player.last_pos, and item state is
				// copied for each index present in both lists. Clearing use_last_pos makes this
				// restore happen once. Otherwise last_pos is zeroed, which keeps hero_dead's
				// last_pos.z > 10 test false until something sets it again.
				if (Player.use_last_pos){
				
					GAME.level.heroO.SetPosition (Player.last_pos);
					
					for (int I = 0; I < level.heroS.items.Count; I++ ){
						if ( I < Player.items.Count ){
							level.heroS.items[I].enable = Player.items[I].enable;
							level.heroS.items[I].maxcount = Player.items[I].maxcount;
							level.heroS.items[I].count = Player.items[I].count;
							level.heroS.items[I].modifer = Player.items[I].modifer;
							level.heroS.items[I].modifer_count = Player.items[I].modifer_count;
						}
					}
					
					level.heroS.update_indicators();
					level.lvl.daily_continue = true;
					Player.use_last_pos =false;
				}else{
					Player.last_pos = new Vector3 ();
				}

			}
			
			if (level.lvl.ColorTheme){
				level.lvl.ColorTheme.apply_theme();
			}
			
			// Snapping the camera here keeps LateUpdate's lerp from sweeping in from the previous
			// position.
			CamRoot.position = level.heroT.position;
			
			first_end_phase = 2;

		}else{
			
			// No level scene is present, so the load is queued with an empty name; load_level_go
			// treats an empty name as the current level.name.
			load_level("");
			
		}
	}
	
	/// <summary>
	/// Sizes the grid to the bounding box of all LevelObjects and the registered Fobjs. It then
	/// moves the level root by minus the minimum corner, so each cell's world x and z equal its
	/// indices. Example: objects spanning x -3..4 and z 0..5 give an 8 by 6 grid and offset
	/// (-3,0,0), so the root moves 3 units along +x and the objects sit at x 0..7. The int cast
	/// truncates the extent, so positions should be whole units.
	/// </summary>
	void build_grid () {
		LevelObject [] all_objs = FindObjectsOfType(typeof(LevelObject)) as LevelObject [];
		
		// level.OBJS[0] only seeds the bounds, so OBJS must hold at least one object here.
		var start_X = level.OBJS[0].transform.position.x;
		var start_Z = level.OBJS[0].transform.position.z;
		
		var end_X = start_X;
		var end_Z = start_Z;
				
		foreach (LevelObject OBJ in all_objs){
			if (OBJ.transform.position.x < start_X) start_X = OBJ.transform.position.x;
			if (OBJ.transform.position.x > end_X) end_X = OBJ.transform.position.x;
			if (OBJ.transform.position.z < start_Z) start_Z = OBJ.transform.position.z;
			if (OBJ.transform.position.z > end_Z) end_Z = OBJ.transform.position.z;
		}
		
		foreach (Fobj FOBJ in level.FOBJS){
			if (FOBJ.transform.position.x < start_X) start_X = FOBJ.transform.position.x;
			if (FOBJ.transform.position.x > end_X) end_X = FOBJ.transform.position.x;
			if (FOBJ.transform.position.z < start_Z) start_Z = FOBJ.transform.position.z;
			if (FOBJ.transform.position.z > end_Z) end_Z = FOBJ.transform.position.z;
		}
		
		float grd_X = end_X - start_X + 1;
		float grd_Z = end_Z - start_Z + 1;
		
		level.grid = new GridCell [(int)grd_X, (int)grd_Z]; 
		
		for (int I = 0; I < level.grid.GetLength(0); I++){
				for (int K = 0; K < level.grid.GetLength(1); K++){
					level.grid[I,K]  = new GridCell ();
					level.grid[I,K].GridX = I;
					level.grid[I,K].GridZ = K;
				}
			}
		
		Vector3 offset = new Vector3 (start_X, 0, start_Z);
		// Moving the parent moves its children, so only checkpoint_place, a stored vector, gets
		// the offset by hand. Objects outside lvl's hierarchy are not moved by this.
		level.lvl.transform.position -= offset;
		
		foreach (LevelObject OBJ in all_objs){
			OBJ.checkpoint_place-=offset;
			
			OBJ.SetPosition (OBJ.transform.position);			
			
			grid_add_obj(  OBJ.transform.position , OBJ);
		}
		
		foreach (Fobj FOBJ in level.FOBJS){			
			grid_add_Fobj(  FOBJ.transform.position , FOBJ);
		}
		
		// The extents become last-index values. L and D sit at the origin, U at the middle of the
		// far z edge and R at the middle of the far x edge. Example: an 8 by 6 grid puts U at
		// (3.5,0,5) and R at (7,0,2.5).
		grd_X = grd_X -1;
		grd_Z = grd_Z -1;
		
		level.border_L.position = new Vector3 (0,0,0);
		level.border_D.position = new Vector3 (0,0,0);
		
		level.border_U.position = new Vector3 (grd_X*0.5f,0,grd_Z);
		level.border_R.position = new Vector3 (grd_X,0,grd_Z*0.5f);
		
		level.border_L.gameObject.active = true;
		level.border_D.gameObject.active = true;
		level.border_U.gameObject.active = true;
		level.border_R.gameObject.active = true;
		
		share_objs.menu_water.active =false;
		
	}
	
	public void  exit_game () {
		Application.Quit();
	}
	
	/// <summary>
	/// Each frame it fades ambient music, animates the global wave shader offset and handles
	/// Escape. It then runs either the pending-load countdown or the level-start countdown followed
	/// by hero input or automatic cinematic turns.
	/// </summary>
	void Update () {
		bool play_amb = false;
		
		if (Player.enable_music){
			// With music on, ambient plays in these UI groups, during EV_level_01_start, or when
			// cutscene_ambient is set. Outside a level it plays whenever music is on, and an
			// active parachutist popup always mutes it.
			if ( audio.cutscene_ambient == true || Interface.cur_group == "cinematic" || Interface.cur_group == "game_level" || Interface.cur_group == "" || Interface.cur_group == "confirm_evacuation"  || ( Events.EventQueue.Count > 0 &&  Events.EventQueue[0].name == "EV_level_01_start") ){
				play_amb = true;
			}
		}
		
		if (Player.enable_music && !GAME.level.lvl){
			play_amb = true;
		}
		
		if (Interface.post.parachutist.active == true){
			play_amb = false;
		}
		
		if (play_amb){
			if (audio.ambient.volume < audio.max_ambient_volume){
				// Fades in at 2 volume units per second and out at 5, so 0 to 1 takes 0.5 s and 1
				// to 0 takes 0.2 s. The compound assignment inside Clamp stores the raw sum first,
				// and the outer assignment then stores the clamped value.
				audio.ambient.volume = Mathf.Clamp (audio.ambient.volume += Time.deltaTime*2, 0, audio.max_ambient_volume);
			}
		}else{
			if (audio.ambient.volume > 0){
				audio.ambient.volume = Mathf.Clamp (audio.ambient.volume -= Time.deltaTime*5, 0, audio.max_ambient_volume);
			}
		}
		
		// _WaveOffset runs from -5 up toward 5 and wraps every 250 seconds (10 / 0.04).
		Shader.SetGlobalFloat ("_WaveOffset", Mathf.Repeat (Time.time * 0.04f, 10f) - 5f);
		
		if (Input.GetKeyDown(KeyCode.Escape)){
			// Escape is ignored while events are queued, while the wait popup is up, or while
			// cutscene_01 is shown. Otherwise it opens exit_game, or returns to the previous group
			// when exit_game is already open.
			if (Events.EventQueue.Count == 0 && Interface.post.wait.active == false && Interface.cur_group != "cutscene_01" ){
				if (Interface.cur_group !=  "exit_game"){
					Interface.show_group ("exit_game");
				}else{
					Interface.previous_group();
				}
			}
		}
		
		// While a load is pending, nothing below runs; the counter is decremented first, and
		// prepare_level runs in the frame it reaches 0.
		if ( prepare_level_request == 0 ){
			if ( first_end_phase > 0){
				first_end_phase -- ;
				// A scene found open at launch is either replaced by the menu or reloaded through
				// load_level_go with an empty name. A normally loaded level instead queues its
				// opening checks, ending with EV_fade_off.
				if ( first_end_phase == 0){
					if (unload_on_start){
						if (Player.start_from_first_lvl == true){
							level.start_from_menu = false;
						}
						if (level.start_from_menu == true){
							level.start_from_menu = false;
							goto_main_menu();
						}else{
							load_level_go("");
						}
						unload_on_start = false;
					}else{
						level.heroS.update_indicators();
						Events.add_EV("EV_AI_end", false);
						Events.add_EV("EV_show_aims", false);
						Events.add_EV("EV_check_gates", false);
						Events.add_EV("EV_check_hiders", false);
						Events.add_EV("EV_box_shuffle_content", false);
						if (Player.use_checkpoint){
							Events.add_EV("EV_rebuild_walls_and_holes", false);
						}
						Events.add_EV("EV_check_burning_place", false);
						Events.add_EV("EV_check_triggers", false);
						Events.add_EV("EV_fade_off", false);
					}
				}
			}
			
			// In cinematic_mod the hero takes no input, and a new turn starts whenever the event
			// queue is empty.
			if (level.cinematic_mod == false){
				control_hero();				
			}else{
				
				if (Events.EventQueue.Count == 0){
					start_turn();
				}
			}
			
		}else{
			
			prepare_level_request --;
			if ( prepare_level_request == 0 ){
				prepare_level();
			}
			
		}
	}
	
	private void hide_share_objs(){
		share_objs.copter_big.gameObject.active =false;
	}
	
	/// <summary>
	/// Unloads the current level scene by name when one was found. EV_fade_off is queued only if
	/// none is already queued, so repeated calls don't stack fades.
	/// </summary>
	public void  goto_main_menu () {
		Interface.tutor_item.gameObject.active = false;
		
		prepare_main_menu();
		
		if (level.lvl){
			Application.UnloadLevel (level.name);
		}
		
		share_objs.jelly_wave.active = false;
		
		if (Events.EV_exist("EV_fade_off") == false){
			Events.add_EV("EV_fade_off", false);
		}
		Interface.show_group ("main_menu");
	}

	/// <summary>
	/// Derives the next scene name from the current one and loads it unless it is locked. Any lock
	/// sends the player to the menu, and a victim_block lock also queues EV_open_lab. Example:
	/// "lvl_7" gives 7, then "lvl_8". If the rest of the name is not a number, lvl_number stays 0
	/// and the result is "lvl_0".
	/// </summary>
	public void load_next_level () {
		
		string NAME = level.name.Replace ("lvl_","");
		
		int lvl_number = 0;
		if (int.TryParse (NAME, out lvl_number)){
			lvl_number ++;
		}
		
		NAME = "lvl_" + lvl_number;
		
		bool is_lab = false;
		bool lock_lvl = false;
		
		if ( !Application.CanStreamedLevelBeLoaded(NAME) ){
			lock_lvl = true;
		}
		
		// Locked when daily_open is false and the number exceeds daily_open_after_level.
		if (Player.daily_open == false && lvl_number > Player.daily_open_after_level){
			lock_lvl = true;
		}
		
		// saved_npc_count is refreshed before the victim_block comparison below uses it.
		Interface.calculate_saved_npc_count ();
		if (lock_lvl == false  ){
			foreach( _levels_group group in GAME.levels_group){
				
				for (int I = 0; I < 25; I++){
					// A slot locks its level when victim_block is positive and above the saved
					// count; zero or negative never locks. Example: block 12 with 10 saved locks,
					// and with 12 saved the level loads.
					if ( group.levels[I] == NAME && group.victim_block[I] > 0 && group.victim_block[I] > Player.saved_npc_count )
					{
						lock_lvl = true;
						is_lab =true;
						break;
					}
				}
				if (lock_lvl){
					break;
				}
			}
		}
		
		if (lock_lvl == false){
			load_level (NAME);
		}else{
			
			goto_main_menu();
			
			if (is_lab){
				Events.add_EV("EV_open_lab", false);
			}
		}
	

	}
	
	
	public void  restart_level () {

		load_level (GAME.level.name);
	}
	

	/// <summary>
	/// Doesn't load directly. It replaces the event queue, then queues a fade on, the load event,
	/// and for a first-level start a fade off instead of the fade on. copter_start plays only for a
	/// named level when cur_level is above 1.
	/// </summary>
	public void  load_level (string NAME) {
		
		if ( NAME != "" && Player.cur_level > 1){
			play_sound("copter_start");
		}
		
		// Replacing the queue cancels pending turn events, so they can't run against the next
		// level.
		Events.EventQueue = new List<events._events>();
		
		if ( Player.start_from_first_lvl != true ) Events.add_EV("EV_fade_on", false);
		
		Events.add_EV_load_level (NAME);	
		
		if ( Player.start_from_first_lvl == true ) {
			Events.add_EV("EV_fade_off", false);
		}
		
	}
	
	/// <summary>
	/// Performs the scene swap. "null" does nothing. "" reloads level.name without calling
	/// Player.clear_local, and any other name calls it and becomes level.name. start_from_first_lvl
	/// forces lvl_1 once, clears the flag and calls save_sets. After the additive load it clears
	/// leftovers and sets prepare_level_request to 2, so Update calls prepare_level two frames
	/// later.
	/// </summary>
	public  void  load_level_go (string NAME) {
		
		if (NAME != "null" ) {
			if (NAME != ""){
				Player.clear_local();
			}
			hide_share_objs();
			
			Events.EventQueue = new List<events._events>();
			// OBJS and FOBJS are emptied before the new scene's objects register in prepare_level.
			level.OBJS = new List<LevelObject>();
			level.FOBJS = new List<Fobj>();
			
			share_objs.jelly_wave.active = false;
			
			print ("UnloadLevel");
			if (level.lvl){
				Application.UnloadLevel (level.name);
			}
			if (NAME != "") {
				level.name = NAME;
			}
			
			if ( Player.start_from_first_lvl ==true ) {
				level.name = "lvl_1";
				Player.start_from_first_lvl = false;
				SaveLoad.save_sets();
			}
		
			Debug.Log ("LoadLevelAdditive");
			Application.LoadLevelAdditive (level.name);
			Debug.Log ("clear_level");
			clear_level ();
			Debug.Log ("prepare_level_request");
			prepare_level_request = 2;
			
		}
	}
	
	/// <summary>
	/// Queues one full turn as named events, in this order. Update and LateUpdate treat
	/// EventQueue[0] as the current event. Cinematic mode puts EV_pause first, and daily levels add
	/// EV_dailypoints last.
	/// </summary>
	void start_turn () {
		if (level.cinematic_mod){
			Events.add_EV("EV_pause", false);
		}
		Events.add_EV("EV_AI_start", false);
		Events.add_EV("EV_start_burning_place", false);
		Events.add_EV("EV_move", false);
		Events.add_EV("EV_check_burning_place", false);
		Events.add_EV("EV_check_burning", false);
		Events.add_EV("EV_check_hiders", false);
		Events.add_EV("EV_AI_end", false);
		Events.add_EV("EV_check_gates", false);
		Events.add_EV("EV_check_burning_place", false);
		
		Events.add_EV("EV_check_EPoint_targets", false);
		Events.add_EV("EV_check_hiden_ene", false);
		Events.add_EV("EV_check_broken_places", false);
		
		Events.add_EV("EV_check_triggers", false);
		
		Events.add_EV("EV_show_aims", false);
		
		Events.add_EV("EV_checkpoints", false);
	

		if (GAME.level.lvl && GAME.level.lvl.is_daily) {
			Events.add_EV("EV_dailypoints", false);
		}
	
	}
	
	/// <summary>
	/// Removes destroyed objects, which Unity compares equal to null, from the cell at pos. Like
	/// the other grid_ helpers, it rounds x and z with Mathf.RoundToInt and indexes without a
	/// bounds check, so pos must lie on the grid.
	/// </summary>
	public void grid_clear_obj (Vector3 pos) {
		
		int X = Mathf.RoundToInt (pos.x);
		int Z = Mathf.RoundToInt (pos.z);
		
		level.grid[X,Z].objs.RemoveAll(obj => obj == null );
	}
	
	public void grid_remove_obj (Vector3 pos, LevelObject OBJ){
		
		int X = Mathf.RoundToInt (pos.x);
		int Z = Mathf.RoundToInt (pos.z);
		
		level.grid[X,Z].objs.Remove(OBJ);
		
	}
	
	public void grid_remove_Fobj (Vector3 pos, Fobj FOBJ){
		
		int X = Mathf.RoundToInt (pos.x);
		int Z = Mathf.RoundToInt (pos.z);
		
		level.grid[X,Z].Fobjs.Remove(FOBJ);
		
	}
	
	/// <summary>
	/// Idempotent: an object already in the cell is not added a second time.
	/// </summary>
	public void grid_add_obj (Vector3 pos, LevelObject OBJ) {
		
		int X = Mathf.RoundToInt(pos.x);
		int Z = Mathf.RoundToInt (pos.z);
		
		if (level.grid[X,Z].objs.Contains(OBJ) == false){
			level.grid[X,Z].objs.Add ( OBJ );
		}
	}

	public void grid_add_Fobj (Vector3 pos, Fobj FOBJ) {
		
		int X = Mathf.RoundToInt(pos.x);
		int Z = Mathf.RoundToInt (pos.z);
		
		if (level.grid[X,Z].Fobjs.Contains(FOBJ) == false){
			level.grid[X,Z].Fobjs.Add ( FOBJ );
		}
	}
	
	/// <summary>
	/// Moves OBJ's entry from the cell at pos_from to the cell at pos_to. Only those two cells are
	/// touched, so an entry for OBJ in any other cell stays.
	/// </summary>
	public void grid_move_obj (Vector3 pos_from, Vector3 pos_to, LevelObject OBJ) {
		
		int X = Mathf.RoundToInt (pos_from.x);
		int Z = Mathf.RoundToInt (pos_from.z);
		
		level.grid[X,Z].objs.Remove(OBJ);
		
		X = Mathf.RoundToInt (pos_to.x);
		Z = Mathf.RoundToInt (pos_to.z);
		
		if (level.grid[X,Z].objs.Contains(OBJ) == false){
			level.grid[X,Z].objs.Add ( OBJ );
		}
		
	}
	
	/// <summary>
	/// Ignores the request while events are queued, so the item can't be switched mid-turn.
	/// </summary>
	public void  select_hero_item_if_no_ev (string NAME) {
		if (Events.EventQueue.Count == 0){
			select_hero_item (NAME);
		}
	}
	
	/// <summary>
	/// Plays the item's select_sound unless it is empty, selects the item through set_hero_item,
	/// and sets the hero's switch_stretch to 1.
	/// </summary>
	public void  select_hero_item (string NAME) {
		
		int itm = level.heroS.item_I (NAME);
		
		
		if (GAME.level.heroS.items [itm].select_sound != "")  {
			GAME.play_sound (GAME.level.heroS.items[itm].select_sound,false,false);
			
		}
		
		set_hero_item ( itm);
		level.heroO.switch_stretch = 1;
	}
	
	/// <summary>
	/// Sets use_last_pos so that prepare_level restores the hero's saved position and items, then
	/// reloads the current level.
	/// </summary>
	public void hero_continue_daily(){
		
		Player.use_last_pos = true;
		GAME.load_level("");
	}
	
	/// <summary>
	/// Offers a daily continue once, since it sets daily_continue, when ads are ready and
	/// last_pos.z is above 10. Otherwise it counts AdMob.show_culldown down unless
	/// unlock_checkpoints is set. Example: from 3, deaths give 2 (dead screen), then 1 (dead screen
	/// plus an interstitial request), then 0 (EV_show_dead_ad).
	/// </summary>
	public void hero_dead(){
		Interface.show_group(""); 
		
		if ( level.lvl.is_daily && !level.lvl.daily_continue && Uads.adv_ready() && Player.last_pos.z > 10  ){
			level.lvl.daily_continue = true;
			Events.add_EV("EV_show_continue_daily", false);
		}else{
			
			if (Player.unlock_checkpoints == false){
				AdMob.show_culldown --;
			}
			
			if (Player.unlock_checkpoints == true || (Player.unlock_checkpoints == false && AdMob.show_culldown > 0 )  ){
				Events.add_EV("EV_show_dead_screen", false);
				if (Player.unlock_checkpoints == false  && AdMob.show_culldown == 1){
					AdMob.RequestInterstitial();
				}				
			}else{
				Events.add_EV("EV_show_dead_ad", false);
			}

		}

	}
	
	/// <summary>
	/// Reads input only when the hero exists, the start countdown is done, no events are queued and
	/// game_level is shown. A joystick press, or a hold longer than 0.15, moves one cell. A tap is
	/// ray cast against the current item's aim points and becomes an attack. Both start a turn.
	/// </summary>
	void control_hero () {
		if (  level.heroT  &&  first_end_phase == 0 &&  Events.EventQueue.Count == 0  &&   Interface.cur_group == "game_level"  ) {

			if (Input.GetKeyDown(KeyCode.Tab)) {
				next_hero_item ();
			}
		
			if (Joystick.press == true ||  Joystick.hold2 > 0.15f) {
				
				// check_Vto may already pick up or push whatever stands in the target cell; the
				// hero moves only when it returns false.
				if (check_Vto (level.heroO, level.heroO.FromPosition + Joystick.arrow) == false && out_of_world(level.heroO.FromPosition + Joystick.arrow) == false ) {
					
					level.heroO.ToPosition = level.heroO.FromPosition + Joystick.arrow;
					// The hero's grid entry moves to the target cell before the turn is queued.
					grid_move_obj(level.heroO.FromPosition , level.heroO.ToPosition , level.heroO);
					
					
					start_turn ();

				}
			}
			
			if (Joystick.press_real > 0) {
				Joystick.press_real = 0;
				
				RaycastHit hit;
				
				Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
				Physics.Raycast (ray, out hit, 100);

				foreach (Aim._chain this_chain in level.heroS.items[level.heroS.cur_item].AIM.chain ){
					
					foreach (Aim._chain_part this_chain_part in this_chain.Parts ){
						
						if (hit.transform ==  this_chain_part.PointTransform){
							// A jetpack attack sets skip_AI_start before the turn is queued.
							if (level.heroS.items[level.heroS.cur_item].name == "jetpack"){
								skip_AI_start = true;
							}
							
							Events.add_EV_hero_attak ( hit.transform);
							start_turn ();
							hide_aims();
						}					
					}
				}
					
			}
			
		}
	}
	
	/// <summary>
	/// Hides every item's aim, then shows only the selected item's aim, and only when no events are
	/// queued.
	/// </summary>
	public void  set_hero_item (int IT) {
		level.heroS.cur_item = IT;
		
		foreach (PlayerController.HeroItem this_item in level.heroS.items  ) {
			if (this_item.AIM) {
				this_item.AIM.gameObject.active = false;
			}
		}
		if (level.heroS.items[level.heroS.cur_item].AIM &&  Events.EventQueue.Count == 0) {
			level.heroS.items[level.heroS.cur_item].AIM.show_aim();
		}

		level.heroS.update_indicators();
		
	}
	
	/// <summary>
	/// Advances to the next item, wrapping past the end, and recurses while need_next_hero_item
	/// reports the item unusable. Index 0 is accepted even when unusable, which ends the recursion
	/// within one cycle. Example: four items, current 1, items 2 and 3 empty: the search skips 2
	/// and 3 and stops on 0.
	/// </summary>
	public void  next_hero_item () {
		

		level.heroS.cur_item ++;
		if (level.heroS.cur_item >  level.heroS.items.Count - 1 ) {
			level.heroS.cur_item = 0;
		}	
		
		bool next =  need_next_hero_item ();
		
		if ( next == false ||  level.heroS.cur_item == 0 ) {
			
			foreach (PlayerController.HeroItem this_item in level.heroS.items  ) {
				if (this_item.AIM) {
					this_item.AIM.gameObject.active = false;
				}
			}
			
			if (level.heroS.items[level.heroS.cur_item].AIM && Events.EventQueue.Count == 0) {
				level.heroS.items[level.heroS.cur_item].AIM.show_aim();
			}
		}else{
			next_hero_item ();
		}
		level.heroS.update_indicators();
	}
	

	
	/// <summary>
	/// True when the current item is disabled or has a count below 1.
	/// </summary>
	public bool need_next_hero_item () {
		if ( level.heroS.items[level.heroS.cur_item].enable == false || level.heroS.items[level.heroS.cur_item].count < 1 ){
			
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Calls Start again on every aim in level.AIMS; control_hero calls this right after queuing an
	/// attack.
	/// </summary>
	public void  hide_aims () {
		
		foreach (Aim AIM in level.AIMS) {
			AIM.Start();
		}
	}
	
	/// <summary>
	/// The camera follows the hero's ToPosition, closing 5 × deltaTime of the gap each frame (about
	/// 8% at 60 fps). It holds still in cinematic mode, during the listed focus events, on
	/// fin_daily_screen, or once the hero's life is 0 or below.
	/// </summary>
	void LateUpdate () {
		
		bool wait_cam = false;
		
		if (level.cinematic_mod){		
			wait_cam = true;		
		}else{
			if ( Events.EventQueue.Count > 0 ){
				if (Events.EventQueue[0].name == "EV_show_evacuation_point"){
					wait_cam = true;			
				}
				
				if (Events.EventQueue[0].name == "EV_level_01_end"){
					wait_cam = true;			
				}
				
				if (Events.EventQueue[0].name == "EV_start_evacuation"){
					wait_cam = true;			
				}
				
				if (Events.EventQueue[0].name == "EV_boss_dead"){								
					wait_cam = true;			
				}
				
				if (Events.EventQueue[0].name == "EV_show_hiden_ene_focus"){
					wait_cam = true;			
				}
				
				if (Events.EventQueue[0].name == "EV_win_daily" ){
					wait_cam = true;			
				}
				
				if (Events.EventQueue[0].name == "EV_fade_on"){
					wait_cam = true;			
				}
			}
			
			if (wait_cam == false && Interface.cur_group == "fin_daily_screen" )  {
				wait_cam = true;	
			}
		}
		
		if (wait_cam == false && level.heroO && level.heroO.life > 0 ) {
			CamRoot.position = Vector3.Lerp (CamRoot.position, level.heroO.ToPosition, Time.deltaTime * 5);
		}
		
		// cam_shake decays by 2 per second, kept within 0..1.25, while the camera's local position
		// is pulled toward a random x/z jitter scaled by cam_shake at height 25. Example:
		// cam_shake 1 reaches 0 after 0.5 s.
		if (cam_shake > 0){
			cam_shake = Mathf.Clamp (cam_shake - Time.deltaTime*2, 0, 1.25f);
			Cam.transform.localPosition = Vector3.Lerp (Cam.transform.localPosition, new Vector3 (
				UnityEngine.Random.Range (-1f,1f) *cam_shake, 
				25f ,  
				UnityEngine.Random.Range (-1f,1f) *cam_shake 
			), Time.deltaTime*10);
		}
		
	}

	/// <summary>
	/// Returns true when OBJ may not enter Vto, and can change the world along the way. If OBJ is
	/// the hero, pickups in the cell are consumed. Moveable objects are pushed or swapped, with
	/// their ToPosition, FromPosition and grid entries updated. An empty cell or a consumed pickup
	/// returns false.
	/// </summary>
	public bool check_Vto (LevelObject OBJ, Vector3 Vto) {
		LevelObject this_obj;
		
		this_obj = get_obj (Vto, OBJ);
		
		if (this_obj){
				// For a member of the hero's victims list, a victim listed before it blocks the
				// move. The scan stops at OBJ, so victims listed after it don't block.
				if (level.heroS.victims.Contains(OBJ) && this_obj){	
					foreach (LevelObject _OBJ in level.heroS.victims) {
						if (_OBJ == this_obj){				
							return true;
						}
						if (_OBJ == OBJ){
							break;
						}
					}
				}
				
			if (this_obj && level.heroO == OBJ) {				
				// A door the hero walks into is destroyed, the move goes ahead, and hit_door
				// records it.
				if (this_obj.name == "door" ) {
					this_obj.life = 0;
					grid_remove_obj(this_obj.transform.position, this_obj) ;
					level.OBJS.Remove(this_obj);
					Destroy(this_obj.gameObject);
					GAME.level.heroS.hit_door = true;
					return false;
				}
				
				if (this_obj.name == "shotgun_powerUP" ) {
					
					// Adds 2 charges when this modifier is already active on items[0], otherwise
					// sets 2; it always adds 10 shotgun uses.
					if (level.heroS.items[0].modifer == "shotgun_powerUP" ){
						level.heroS.items[0].modifer_count+=2;
					}else{
						level.heroS.items[0].modifer_count =2;
					}
					
					level.heroS.add_item_count ("shotgun", 10);
					
					level.heroS.items[0].modifer = "shotgun_powerUP";					
					level.heroS.update_indicators();
					
					add_effect("add_shotgun_powerUP", this_obj.transform.position + new Vector3 (0, 1, 0), 1);
					add_effect("add_plus", this_obj.transform.position + new Vector3 (-0.45f, 1.1f, 0), 1);
					
					this_obj.life = 0;
					grid_remove_obj(this_obj.transform.position, this_obj) ;
					level.OBJS.Remove(this_obj);
					Destroy(this_obj.gameObject);
					return false;
				}
				
				// Grenade and jetpack are taken only below maxcount (the jetpack also when it is
				// not yet enabled), shotgun only while it is disabled, and health only below
				// max_life. A refused pickup stays in place, and the code falls through to the
				// push test.
				if (this_obj.name == "grenade" ) {
					int item_index = level.heroS.item_I ("grenade");
					if (level.heroS.items[item_index].count < level.heroS.items[item_index].maxcount){
						add_effect("add_grenade",this_obj.transform.position + new Vector3 (0, 1, 0), 1);
						add_effect("add_plus", this_obj.transform.position + new Vector3 (-0.45f, 1.1f, 0), 1);
						level.heroS.items[item_index].enable = true;
						GAME.level.heroS.add_item_count ("grenade", 1);
						
						grid_remove_obj(this_obj.transform.position, this_obj) ;
						level.OBJS.Remove(this_obj);
						this_obj.life = 0;
						Destroy(this_obj.gameObject);
						return false;
					}
				}
				
				if (this_obj.name == "jetpack" ) {
					int item_index = level.heroS.item_I ("jetpack");
					if (level.heroS.items[item_index].enable == false || (level.heroS.items[item_index].count < level.heroS.items[item_index].maxcount)){
						add_effect("add_jetpack",this_obj.transform.position + new Vector3 (0, 1, 0), 1);
						add_effect("add_plus", this_obj.transform.position + new Vector3 (-0.45f, 1.1f, 0), 1);
						level.heroS.items[item_index].enable = true;
						GAME.level.heroS.add_item_count ("jetpack", 1);
						
						grid_remove_obj(this_obj.transform.position, this_obj) ;
						level.OBJS.Remove(this_obj);
						this_obj.life = 0;
						Destroy(this_obj.gameObject);
						return false;
					}
				}
				
				if (this_obj.name == "shotgun" ) {					
					int item_index = level.heroS.item_I ("shotgun");
					if (level.heroS.items[item_index].enable == false ){
						add_effect("add_shotgun",this_obj.transform.position + new Vector3 (0, 1, 0), 1);
						add_effect("add_plus", this_obj.transform.position + new Vector3 (-0.45f, 1.1f, 0), 1);
						level.heroS.items[item_index].enable = true;
						GAME.level.heroS.add_item_count ("shotgun", 10);
						grid_remove_obj(this_obj.transform.position, this_obj) ;
						level.OBJS.Remove(this_obj);
						this_obj.life = 0;
						Destroy(this_obj.gameObject);
						return false;
					}
				}
				
				if (this_obj.name == "health" ) {
					if (level.heroO.life < level.heroS.max_life){
						add_effect("add_health",this_obj.transform.position + new Vector3 (0, 1, 0), 1);
						add_effect("add_plus", this_obj.transform.position + new Vector3 (-0.45f, 1.1f, 0), 1);
						level.heroO.life++;
						grid_remove_obj(this_obj.transform.position, this_obj) ;
						level.OBJS.Remove(this_obj);
						this_obj.life = 0;
						Destroy(this_obj.gameObject);
						return false;
					}
				}
				
				if (this_obj.name == "coin" ) {
					// A coin is always taken; add_coin receives its Vstart and the name of its
					// scene.
					Player.add_coin (this_obj.Vstart, this_obj.gameObject.scene.name);	
					add_effect("add_coin",this_obj.transform.position + new Vector3 (0, 1, 0), 1);
					add_effect("add_plus", this_obj.transform.position + new Vector3 (-0.45f, 1.1f, 0), 1);
					grid_remove_obj(this_obj.transform.position, this_obj) ;
					level.OBJS.Remove(this_obj);
					this_obj.life = 0;
					Destroy(this_obj.gameObject);
					return false;
				}
			}
				
			// A moveable object can be pushed if it is not already moving (ToPosition equals
			// FromPosition), or if it is in the hero's victims list. Anything else in the cell
			// blocks the move.
			if ( (this_obj.moveable == true && this_obj.ToPosition == this_obj.FromPosition)  || 	 (this_obj.moveable == true && level.heroS.victims.Contains(this_obj) )  ) {
				// Vto_delta is the step direction, for example (1,0,0) for a step in +x. The cell
				// behind the pushed object is its ToPosition plus that step.
				Vector3 Vto_delta = Vto - OBJ.FromPosition;
				
				
				
				// behind_obj is set when something occupies the cell behind the pushed object. In
				// that case the object cannot be pushed on, so it swaps places with the mover.
				LevelObject behind_obj = get_obj(this_obj .ToPosition + Vto_delta, this_obj);			
				
				
				
				// A swap applies when the cell behind is occupied or off the grid, or when the
				// hero walks into one of its own victims.
				if ( behind_obj || (OBJ == level.heroO && level.heroS.victims.Contains(this_obj) ) || GAME.out_of_world(this_obj.ToPosition + Vto_delta) ) {
					
					// The hero swaps only when walking into a victim, on a fresh joystick press,
					// or with use_move_hold off. Holding the stick with use_move_hold on blocks
					// instead. Movers other than the hero always swap.
					if ( (OBJ == level.heroO && level.heroS.victims.Contains(this_obj) )  ||  (OBJ == level.heroO && Joystick.press == true ) || (OBJ != level.heroO || Player.use_move_hold == false )) {
						
						// Both cells are cleared because the object may be registered at either
						// end of its current move.
						grid_remove_obj(this_obj .FromPosition, this_obj) ;
						grid_remove_obj(this_obj.ToPosition , this_obj) ;
						
						
						this_obj.ToPosition = OBJ.FromPosition;
						this_obj.FromPosition = this_obj.transform.position;
						
						
						if (this_obj.Npc == 0){
							GAME.play_sound ("move_obj",false,true);
						}
						
						// The swapped victim moves to the front of the list, which changes which
						// followers block whom in the victims check.
						if (OBJ == level.heroO  && level.heroS.victims.Contains(this_obj)){
							level.heroS.victims.Remove(this_obj);
							level.heroS.victims.Insert(0,this_obj);						
						}
						
					} else {
						return true;
					}
					
				} else {
					

					grid_remove_obj(this_obj.FromPosition, this_obj) ;
					grid_remove_obj(this_obj.ToPosition, this_obj) ;			
					
					// A plain push moves the object one more step the same way. Example: the hero
					// at x 2 steps to x 3, where an object stands; x 4 is free, so the object's
					// ToPosition becomes x 4.
					this_obj.ToPosition = Vto + Vto_delta;
					this_obj.FromPosition = this_obj.transform.position;

					// The move_obj sound plays only when Npc is 0.
					if (this_obj.Npc == 0){
						GAME.play_sound ("move_obj",false,true);
					}
				}
				
				// Removing and then adding registers the object exactly once in its new cell.
				grid_remove_obj(this_obj.ToPosition, this_obj);
				grid_add_obj(this_obj.ToPosition, this_obj);		
				
 
				return false;
			}else{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Rounds each axis to the nearest whole number, with halves going away from zero: 2.5 → 3,
	/// -2.5 → -3, -2.4 → -2. Mathf.RoundToInt, used by the grid helpers, instead sends halves to
	/// the even number (2.5 → 2).
	/// </summary>
	public static Vector3 grid_pos (Vector3 pos) {
		
		float add = 0;
		add = 0.5f;
		if (pos.x < 0) add = -0.5f;
		float pos_X = (int)(pos.x/1f + add );
		
		add = 0.5f;
		if (pos.y < 0) add = -0.5f;
		float pos_Y = (int)(pos.y/1f + add );
		
		add = 0.5f;
		if (pos.z < 0) add = -0.5f;
		float pos_Z = (int)(pos.z/1f + add );
		
		return new Vector3 (pos_X,pos_Y,pos_Z);

	}
	
	/// <summary>
	/// EncodeId and decod are inverses: decod(EncodeId(n)) == n for any n whose sum doesn't
	/// overflow.
	/// </summary>
	public static int EncodeId (int I) {
		return I + 133;
	}
	
	public static int decod (int I) {
		return I - 133;
	}
	
	
	/// <summary>
	/// Plays the first clip named name on the first idle source at volume V. If sound is off, no
	/// clip matches or every source is busy, nothing plays and nothing is queued.
	/// </summary>
	public void  play_sound_volume (string name, float V) {
		if (Player.enable_sound){
			foreach (AudioClip this_clip in audio.Aclip ){
				if (this_clip.name == name) {
					foreach (AudioSource this_source in audio.Asource) {
						if (!this_source.isPlaying) {
							this_source.clip = this_clip;
							this_source.Play ();
							this_source.volume = V;
							return;
						}
					}
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// Default form: overlapping plays are allowed and pitch stays fixed.
	/// </summary>
	public void  play_sound (string name) {
		play_sound (name, true,false);
	}
	
	/// <summary>
	/// Plays the given clip on the first idle source at volume and pitch 1, and drops it when sound
	/// is off or every source is busy.
	/// </summary>
	public void play_AC(AudioClip AC) {
		if (Player.enable_sound){
			
			bool ok = true;
			
			if (ok){
				foreach (AudioSource this_source in audio.Asource) {
					if (!this_source.isPlaying) {
						this_source.clip = AC ;
						this_source.Play ();
						this_source.volume = 1;
						this_source.pitch = 1;
						return;
					}
				}
			}			
		}
		return;
		
	}
	
	/// <summary>
	/// With multiplay false, the sound is skipped if a source started the same clip less than 0.1 s
	/// ago, so simultaneous triggers don't stack. randomize_speed sets the pitch anywhere from 0.9
	/// to 1.1.
	/// </summary>
	public void  play_sound (string name, bool multiplay, bool randomize_speed) {
		if (Player.enable_sound){
			
			bool ok = true;
			
			if (multiplay == false ){
				foreach (AudioSource source in audio.Asource){
					if ( source.isPlaying == true && source.clip.name == name &&  source.time < 0.1f ){
						ok = false;
						break;
					}
				}
			}
			
			
			if (ok){
				foreach (AudioClip this_clip in audio.Aclip ){
					if (this_clip.name == name) {
						foreach (AudioSource this_source in audio.Asource) {
							if (!this_source.isPlaying) {
								this_source.clip = this_clip;
								this_source.Play ();
								this_source.volume = 1;
								if  ( randomize_speed) {
									this_source.pitch = UnityEngine.Random.Range (0.9f,1.1f);
								}else{
									this_source.pitch = 1;
								}
								return;
							}
						}
						return;
					}
				}
			}			
		}
		
	}
	
	/// <summary>
	/// Moves the first effect with this name to pos and emits count particles from it; an unknown
	/// name does nothing.
	/// </summary>
	public void  add_effect (string name, Vector3 pos, int count) {
		
		foreach (ParticleSystem this_sistem in effects ) {
			if (this_sistem && this_sistem.name == name) {
				this_sistem.transform.position = pos;
				this_sistem.Emit(count);
				
				return;
			}
		}
	}

	/// <summary>
	/// Instantiates the prefab in Editor.objects whose name matches, parents it to the level root
	/// and registers it in the grid at pos. It returns null when no prefab matches. The prefab must
	/// carry a LevelObject.
	/// </summary>
	public GameObject add_obj (string name, Vector3 pos) {
		foreach (GameObject OBJ in Editor.objects) {
			if (OBJ && OBJ.name == name) {
				GameObject INSTANCE = Instantiate(OBJ, pos, Quaternion.identity);
				INSTANCE.transform.parent = GAME.level.lvl.transform;
				INSTANCE.GetComponent <LevelObject>().SetPosition(pos);
				grid_add_obj(pos, INSTANCE.GetComponent <LevelObject>() );
				return INSTANCE;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Snaps a direction to one grid step, testing x before z against a 0.7 threshold. Anything
	/// else, including a zero vector or a diagonal such as (0.5,0,0.5), becomes (0,0,-1).
	/// </summary>
	public static Vector3 get_arrow (Vector3 MoveDir) {

		Vector3 arrow = new Vector3 ();
		if (MoveDir.x > 0.7f) {
			arrow = new Vector3 (1, 0, 0);
		} else if (MoveDir.x < -0.7f) {
			arrow = new Vector3 (-1, 0, 0);
		} else if (MoveDir.z > 0.7f) {
			arrow = new Vector3 (0, 0, 1);
		} else {
			arrow = new Vector3 (0, 0, -1);
		}
		return arrow ;
	}

	

	/// <summary>
	/// Returns the first object in the cell at pos that isn't exclude and isn't hidden from
	/// get_obj. It returns null off the grid or when no object qualifies. An entry whose object was
	/// destroyed is removed and the search restarts; returning right after Remove keeps the foreach
	/// from continuing over the changed list.
	/// </summary>
	public LevelObject get_obj (Vector3 pos, LevelObject exclude) {
		
		int X = Mathf.RoundToInt(pos.x);
		int Z = Mathf.RoundToInt (pos.z);
			
		if ( ( X > -1 && X < level.grid.GetLength(0) && Z > -1 && Z < level.grid.GetLength(1) ) ) {
			if ( level.grid[X,Z].objs.Count > 0 ){
				foreach (LevelObject this_obj in level.grid[X,Z].objs ) {
					if (this_obj != exclude && this_obj.hide_from_get_obj == false) {
						if (this_obj){
							return this_obj;
						}else{
							
							level.grid[X,Z].objs.Remove(this_obj);
							
							return get_obj(pos, exclude);
							
						}
						
					}
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// Unlike get_obj it has no bounds check and no hidden test, so pos must be on the grid.
	/// </summary>
	public Fobj get_Fobj (Vector3 pos, LevelObject exclude) {
		
		int X = Mathf.RoundToInt(pos.x);
		int Z = Mathf.RoundToInt (pos.z);
		
		if ( level.grid[X,Z].Fobjs.Count > 0 )  {
			foreach (Fobj this_obj in level.grid[X,Z].Fobjs ) {
				if (this_obj != exclude) {
					return this_obj;
				}
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// True when pos rounds to a cell outside the grid; callers of the unchecked grid helpers test
	/// this first.
	/// </summary>
	public bool out_of_world (Vector3 pos) {
		
		int X = Mathf.RoundToInt(pos.x);
		int Z = Mathf.RoundToInt (pos.z);

		if ( X > -1 && X < level.grid.GetLength(0) && Z > -1 && Z < level.grid.GetLength(1) ) {
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Returns one of the four unit steps with equal chance, since Range(0,4) yields 0..3.
	/// </summary>
	public static Vector3 rnd_arrow (){
		Vector3 arrow = new Vector3 ();
		int rnd = UnityEngine.Random.Range (0,4);
		if (rnd == 0) {
			arrow = new Vector3 (1, 0, 0);
		} 
		if (rnd == 1) {
			arrow = new Vector3 (-1, 0, 0);
		} 
		if (rnd == 2) {
			arrow = new Vector3 (0, 0, 1);
		} 
		if (rnd == 3) {
			arrow = new Vector3 (0, 0, -1);
		} 
		return arrow;
	}
	
	/// <summary>
	/// Ordinary levels go through Player's rate check before the finish screen. Daily levels show
	/// fin_daily_screen, which also holds the camera still in LateUpdate.
	/// </summary>
	public void  fin_level () {
		if (level.lvl.is_daily == false){
			Player.check_rate_before_fin_screen ();
		}else{
			Interface.show_group("fin_daily_screen"); 
		}
		
	}
	
	/// <summary>
	/// Saves the daily run and shares hero_dead's ad countdown. With unlock_checkpoints false it
	/// decrements show_culldown, requests an interstitial at 1 and shows the main_menu ad at 0 or
	/// below.
	/// </summary>
	public void fin_daily () {
		SaveLoad.save_cur_daily();
		
		if (Player.unlock_checkpoints == false){
			AdMob.show_culldown --;
		}
		
		if (Player.unlock_checkpoints == true || (Player.unlock_checkpoints == false && AdMob.show_culldown > 0 )  ){
			if (Player.unlock_checkpoints == false  && AdMob.show_culldown == 1){
				AdMob.RequestInterstitial();
			}			
		}else{
			AdMob.show_ad("main_menu");
		}
		
	}
	
	/// <summary>
	/// Seeds Unity's random generator from the current tick count; the unchecked cast to int keeps
	/// only the low 32 bits.
	/// </summary>
	public void reset_random() {
		UnityEngine.Random.InitState((int)System.DateTime.Now.Ticks);
	}
}
