/*
 * Holds the player's coin balance, settings, and per-level and cross-level progress as public
 * fields, and offers methods that interface and game code reach through GameController.Player.
 * Coin changes go through GameController.decod and GameController.EncodeId and then save_progress,
 * so after Awake the coins field holds the encoded form. The live lists of dead, opened and
 * evacuated victims are copied into their _CP twins by set_checkpoint and copied back by
 * load_checkpoint. set_global resets the per-level state when a level loads and replays
 * cross-level records such as collected coins and opened checkpoints. Holding the screen
 * orientation, the rate prompt and ad gating at level end, and purchases are handled here too.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class player : MonoBehaviour {
	[Header("coins & costs")]
	public int coins =0;
	public int checkpoint_cost = 3;
	public int ad_rewarded_cost = 7;
    public int fin_daily_cost = 13;
	public int cur_hero =0;
	/// <summary>
	/// check_rate_before_fin_screen counts down the ad cooldown only when this is above 3.
	/// </summary>
	public int cur_level =4;
	public int cur_levels_group =0;
	public int MAX_LIFE = 2;
    public bool use_move_hold = false;
    public bool enable_dpad = false;
    public bool flip_control = false;
	[Header("settings")]
    public bool enable_sound =true;
    public bool enable_music =true;
    public int hold_orientation = 0; // 0=autohold; 1=landscape hold; 2=portrait hold
	
	[Header("Game Version")]
	public string version = "0.1";
		
	[Header("Month,Day,Year")]
    public int daily_open_after_level = 7;
    /// <summary>
    /// Awake parses this once into FirstDailyDate; a string that can't be parsed makes
    /// Convert.ToDateTime throw there.
    /// </summary>
    public string _FirstDailyDate = "01/23/2017";

    [Header("purchaise")]
    public bool unlock_checkpoints = false;
	
	[Header("local progress")]
	public bool use_checkpoint = false;
	public Vector3 checkpoint;
	/// <summary>
	/// Positions of victims touched in the current attempt. Each list has a _CP twin:
	/// set_checkpoint copies into the twin and load_checkpoint copies back from it.
	/// </summary>
	public List<Vector3> dead_victims = new List<Vector3>();
	public List<Vector3> dead_victims_CP = new List<Vector3>();
	
	public List<Vector3> open_victims = new List<Vector3>();
	public List<Vector3> open_victims_CP = new List<Vector3>();

    public List<Vector3> evaq_victims = new List<Vector3>();
    public List<Vector3> evaq_victims_CP = new List<Vector3>();
    
    /// <summary>
    /// set_global fills the totals and zeroes the saved counters; add_coin and load_checkpoint
    /// raise the saved counters.
    /// </summary>
    public int total_lvl_victims = 0;
	public int saved_lvl_victims =0;

    public int total_lvl_coins = 0;
    public int saved_lvl_coins = 0;

    public bool use_last_pos = false;
	public Vector3 last_pos;
    public List<PlayerController.HeroItem> items = new List<PlayerController.HeroItem>();
    public bool start_from_first_lvl = true;

    [Header("global progress")]
    public Vector2 default_resolution;
    public bool daily_open = false;
    public int saved_npc_count = 0;
    /// <summary>
    /// Cross-level records, matched to the loaded level by name and, for coins and checkpoints, by
    /// position.
    /// </summary>
    public List<_global_progress> opened_coins = new List<_global_progress>();
	public List<_global_progress> opened_checkpoints = new List<_global_progress>();
    public List<_global_progress> saved_npc = new List<_global_progress>();
	
	[System.Serializable]
	public class _global_progress {
        public int level_group=0;
		public string level =string.Empty;
		public Vector3 pos;
        public int count = 0;
    }

	void Update(){
	}
	
	/// <summary>
	/// Wipes all saves but keeps the checkpoint purchase and each character's opened flag. They are
	/// read before the clears and written back after them, then saved and reloaded before lvl_1 is
	/// loaded. Both loops index the same CHARS array, so the flags line up by position.
	/// </summary>
	public void reset_game(){
        bool unlock_cp = this.unlock_checkpoints;
        List<bool> unlock_heroes = new List<bool>();
        for (int N = 0; N < GameController.GAME.CHARS.Length; N++) {
            unlock_heroes.Add(GameController.GAME.CHARS[N].opened);
        }
        GameController.SaveLoad.clear_all_saves ();
		GameController.SaveLoad.reset_all ();
        for (int N = 0; N < GameController.GAME.CHARS.Length; N++) {
            GameController.GAME.CHARS[N].opened = unlock_heroes[N];
        }
        this.unlock_checkpoints=unlock_cp;
        GameController.SaveLoad.save_all();
		GameController.SaveLoad.load_all ();
		GameController.GAME.load_level ("lvl_1");
	}
    /// <summary>
    /// Finds the current level among the first 25 names of the current group and stores its index
    /// as LevelNumber. If that slot is flagged for a rate prompt and no PlayerPrefs key exists yet
    /// for this group, level and version, it shows the rate dialog and sets the key, so the prompt
    /// appears once per version. Otherwise the finish screen is shown, with ad gating after level
    /// 3.
    /// </summary>
    public void check_rate_before_fin_screen() {
        bool rate_ask = false;
        string PP_name =string.Empty;
        for (int A = 0; A < 25; A++) {
            if (GameController.GAME.levels_group[GameController.Player.cur_levels_group].levels[A] == GameController.GAME.level.name) {
                GameController.GAME.level.LevelNumber = A;
                if (GameController.GAME.levels_group[GameController.Player.cur_levels_group].rate_ask[A]) {
                    // Example: group 0, level lvl_5 and version 0.1 give the key
                    // rate_lg0_lvl_5_V0.1.
                    PP_name = "rate_lg" + GameController.Player.cur_levels_group + "_" + GameController.GAME.levels_group[GameController.Player.cur_levels_group].levels[A]+"_V"+version;
                    if (!PlayerPrefs.HasKey(PP_name)) {
                        rate_ask = true; break;
                    }
                } 
                break;
            }
        }
        if (rate_ask) {
            GameController.Interface.show_group("rate_game_1");
            PlayerPrefs.SetInt(PP_name, 0);
        } else {
            // Example: with show_culldown at 2 the decrement gives 1, so the finish screen shows
            // and an interstitial is requested. On the next finish it drops to 0, and show_ad
            // takes over the finish screen.
            if (GameController.Player.cur_level > 3) {
                if (!GameController.Player.unlock_checkpoints)
                    GameController.AdMob.show_culldown--;

                if (GameController.Player.unlock_checkpoints || (!GameController.Player.unlock_checkpoints && GameController.AdMob.show_culldown > 0)) {
                    GameController.Interface.show_group("fin_level_screen");
                    if (!GameController.Player.unlock_checkpoints & GameController.AdMob.show_culldown == 1)
                        GameController.AdMob.RequestInterstitial();
                } else
                   GameController.AdMob.show_ad("fin_level_screen");
            } else
                GameController.Interface.show_group("fin_level_screen");
        }
    }
    /// <summary>
    /// Switches between auto-rotation and holding the family, landscape or portrait, that the
    /// screen is in now. If the current orientation matches neither family, hold_orientation stays
    /// 0. Afterwards it applies the setting, saves the settings and restarts the controls.
    /// </summary>
    public void switch_hold_screen_orintation() {
        if (hold_orientation > 0)
            hold_orientation = 0;
        else {
            //turn to landscape
            if (Screen.orientation == ScreenOrientation.Landscape ||
                    Screen.orientation == ScreenOrientation.LandscapeRight ||
                    Screen.orientation == ScreenOrientation.LandscapeLeft)
                hold_orientation = 1;
            //turn to portrait
            if (Screen.orientation == ScreenOrientation.Portrait ||
                    Screen.orientation == ScreenOrientation.PortraitUpsideDown)
                hold_orientation = 2;
        }
        apply_screen_orintation();
        GameController.SaveLoad.save_sets();
        GameController.Interface.start_controls();
    }
    /// <summary>
    /// For a hold, it first forces the screen into the held family if the screen is outside it. It
    /// then switches back to AutoRotation with only that family's autorotate flags on, so the
    /// device can still turn within the family, for example from landscape left to landscape right.
    /// </summary>
    public void apply_screen_orintation() {
        //autohold
        if (hold_orientation==0) {
            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToLandscapeRight = true;
            Screen.autorotateToPortrait = true;
            Screen.autorotateToPortraitUpsideDown = true;
            Screen.orientation = ScreenOrientation.AutoRotation;
        }

        //landscape hold
        if (hold_orientation == 1) {
            if (Screen.orientation != ScreenOrientation.Landscape &&
                    Screen.orientation != ScreenOrientation.LandscapeRight &&
                    Screen.orientation != ScreenOrientation.LandscapeLeft)
                Screen.orientation = ScreenOrientation.Landscape;
            Screen.orientation = ScreenOrientation.AutoRotation;
            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToLandscapeRight = true;
            Screen.autorotateToPortrait = false;
            Screen.autorotateToPortraitUpsideDown = false;
        }
        //portrait hold
        if (hold_orientation == 2) {
            if (Screen.orientation != ScreenOrientation.Portrait &&
                    Screen.orientation != ScreenOrientation.PortraitUpsideDown)
                Screen.orientation = ScreenOrientation.Portrait;
            Screen.orientation = ScreenOrientation.AutoRotation;
            Screen.autorotateToLandscapeLeft = false;
            Screen.autorotateToLandscapeRight = false;
            Screen.autorotateToPortrait = true;
            Screen.autorotateToPortraitUpsideDown = true;
        }
    }
    /// <summary>
    /// Applies the checkpoint purchase. If it was bought from the checkpoint screen during a level
    /// with a hero, the hero's tile is recorded and set as the checkpoint at once, and every
    /// checkpoint in the level opens. The interface then goes back to where the player came from,
    /// and the settings are saved.
    /// </summary>
    public void purchase_unlock_checkpoints() {
		GameController.Player.unlock_checkpoints = true;
        if (GameController.GAME.level.lvl && GameController.Interface.last_group == "checkpoint_screen") {
            if (GameController.GAME.level.heroO) {
                GameController.Player.add_checkpoint();
			    GameController.Player.set_checkpoint();
            }
            GameController.Player.unlock_all_level_checkpoints();
        }
		if (GameController.Interface.cur_group == "purchase_noADS") {
			GameController.Interface.post.glow.gameObject.active =true;
			GameController.GAME.add_effect ("success", new Vector3 (GameController.CamRoot.position.x, 24.29f, GameController.CamRoot.position.z), 75);
			GameController.GAME.play_sound ("open_new_stuff", false, false);
		}
			// A purchase started from one of these screens returns to the screen before it.
			if( GameController.Interface.last_group == "settings" || GameController.Interface.last_group == "dead_screen" || GameController.Interface.last_group == "fin_level_screen" || GameController.Interface.last_group == "fin_daily_screen")
            GameController.Interface.previous_group();
        if (GameController.Interface.last_group == "checkpoint_screen")
            GameController.Interface.show_group("game_level");
		GameController.SaveLoad.save_sets ();
    }
    /// <summary>
    /// Builds the product id from the shown hero index padded to two digits: index 7 gives char_07,
    /// and index 12 gives char_12.
    /// </summary>
    public void try_to_purchase_char() {
        string id = GameController.Interface.NUI_select_hero.cur_shown.ToString();
        if (GameController.Interface.NUI_select_hero.cur_shown < 10)
            id = "0" + id;
        GameController.Purchaser.Purchase("char_" + id);
    }
    public void purchase_char(int I) {
		GameController.ANAL.purchase_character(GameController.GAME.CHARS[I].name);
        GameController.GAME.CHARS[I].opened = true;
        GameController.SaveLoad.save_skins ();
        if (GameController.Interface.cur_group == "select_hero") {
            GameController.Interface.set_select_hero();
            GameController.Interface.repaint_select_hero();
			GameController.Interface.post.glow.gameObject.active =true;
			GameController.GAME.add_effect ("success", new Vector3 (GameController.CamRoot.position.x, 24.29f, GameController.CamRoot.position.z), 75);
			GameController.GAME.play_sound ("open_new_stuff", false, false);
        }
    }
	
	/// <summary>
	/// Halves the resolution, in fullscreen, only when both dimensions are above 1000: 2160x1080
	/// becomes 1080x540, while 1920x1000 stays as it is because 1000 is not above 1000.
	/// </summary>
	void Awake () {
		default_resolution =new Vector2(Screen.currentResolution.width,Screen.currentResolution.height); 
		if(default_resolution.y>1000f && default_resolution.x>1000f)
			Screen.SetResolution((int)default_resolution.x/2,(int)default_resolution.y/2,true);
		
		coins =GameController.EncodeId(coins);
        // The date string is month/day/year whatever the device's culture.
        FirstDailyDate = Convert.ToDateTime(_FirstDailyDate, System.Globalization.CultureInfo.InvariantCulture);
	}
	void Start () {
		
	}
    /// <summary>
    /// Dates for the daily mode: FirstDailyDate comes from _FirstDailyDate, prepare_daily sets
    /// CurDate and today, and change_player_CurDate shifts CurDate.
    /// </summary>
    internal System.DateTime FirstDailyDate;
    internal System.DateTime CurDate;
    internal System.DateTime today;
    internal System.DateTime CurDailyStartDate;
	/// <summary>
	/// Restarts the controls so the new input mode takes effect, then saves the settings.
	/// </summary>
	public void enable_Dpad (bool enable) {
		enable_dpad = enable;
		GameController.Interface.start_controls ();
		GameController.SaveLoad.save_sets ();
	}
	/// <summary>
	/// Turns off checkpoint use and replaces both the live and the checkpoint victim lists with
	/// empty ones. Coin and victim counters are left as they are.
	/// </summary>
	public void clear_local () {
        use_checkpoint = false;
        dead_victims = new List<Vector3>();

        dead_victims_CP = new List<Vector3>();

        open_victims =  new List<Vector3>();

        open_victims_CP =  new List<Vector3>();

        evaq_victims =  new List<Vector3>();

        evaq_victims_CP =  new List<Vector3>();
    }
	/// <summary>
	/// Decodes the balance, subtracts checkpoint_cost, re-encodes it and saves. With the default
	/// cost, 10 coins become 7.
	/// </summary>
	public void substract_checkpoint_cost () {
		GameController.Player.coins =GameController.EncodeId( GameController.decod(GameController.Player.coins)-checkpoint_cost);		
		GameController.SaveLoad.save_progress ();
	}
    /// <summary>
    /// Same decode, add and encode path as substract_checkpoint_cost; with the default of 13, 5
    /// coins become 18.
    /// </summary>
    public void add_fin_daily_coins () {
        GameController.Player.coins = GameController.EncodeId(GameController.decod(GameController.Player.coins) + fin_daily_cost);
        GameController.SaveLoad.save_progress();
    }
    /// <summary>
    /// With the default reward of 7, 5 coins become 12.
    /// </summary>
    public void add_rewarded_coins () {
		GameController.Player.coins =GameController.EncodeId( GameController.decod(GameController.Player.coins)+ad_rewarded_cost);
		GameController.SaveLoad.save_progress ();
	}
	/// <summary>
	/// Records the coin by level name and position so that set_global removes it when the level
	/// loads again. It then counts the coin for the level and the balance, reports the stats and
	/// saves.
	/// </summary>
	public void add_coin (Vector3 V3, string LVLname) {
		_global_progress GP1 =new _global_progress();
		GP1.pos =V3;
		GP1.level =LVLname;
		opened_coins.Add(GP1);
        saved_lvl_coins++;
		coins =GameController.EncodeId( GameController.decod(coins)+1);
        GameController.Interface.report_coins_stat();
        GameController.SaveLoad.save_progress ();
	}
	/// <summary>
	/// Keeps the best saved-victim count for each level. An existing entry only grows: 3 stays 3
	/// when 2 are saved now, and becomes 5 when 5 are saved. A level with no entry gets one with
	/// the current group. Matching is by level name only, and nothing is saved here.
	/// </summary>
	public void add_opened_victims () {
		bool finded =false;
        foreach (_global_progress GP in saved_npc) {
            if (GP.level == GameController.GAME.level.name) {
                if (GP.count < saved_lvl_victims)
                    GP.count = saved_lvl_victims;
                finded = true;
                break;
            }
        }
        if (!finded) {
            _global_progress G1 = new _global_progress();
            G1.level = GameController.GAME.level.name;
            G1.level_group = cur_levels_group;
            G1.count = saved_lvl_victims;
            saved_npc.Add(G1);
        }
    }
	/// <summary>
	/// Prepares the counters for the level just loaded. The live victim lists are emptied but the
	/// _CP copies are kept. It counts coins lying loose or inside crates, then removes coins
	/// collected on earlier runs and counts them as saved. Checkpoints open all at once after the
	/// purchase, or one by one from opened_checkpoints.
	/// </summary>
	public void set_global () {
        dead_victims = new List<Vector3>();
        open_victims = new List<Vector3>();
        evaq_victims = new List<Vector3>();
        total_lvl_coins = 0;
        saved_lvl_coins = 0;
        total_lvl_victims = GameController.GAME.level.VICTIMS.Count;
        saved_lvl_victims = 0;
        foreach (LevelObject T in GameController.GAME.level.OBJS) {
            if (T.name == "coin")
                total_lvl_coins++;
            // A crate adds to the total only when its content is a coin.
            if (T.name == "box" && T.GetComponent<Crate>() && T.GetComponent<Crate>().content && T.GetComponent<Crate>().content.name == "coin")
                total_lvl_coins++;
        }
        foreach (_global_progress GP1 in opened_coins) {
            if (GP1.level == GameController.GAME.level.name) {
                // A stored position with no object there now is skipped and not counted.
                LevelObject T = GameController.GAME.get_obj(GP1.pos, null);
                if (T) {
                    Destroy(T.gameObject);
                    saved_lvl_coins++;
                }
            }
        }
        if (GameController.Player.unlock_checkpoints) {
            unlock_all_level_checkpoints();
        } else
            foreach (_global_progress GP1 in opened_checkpoints) {
                if (GP1.level == GameController.GAME.level.name) {
                    Fobj T = GameController.GAME.get_Fobj(GP1.pos, null);
                    if (T && T.is_checkpoint)
                        T.is_checkpoint.set_opened(true);
                }
            }
    }
    public void unlock_all_level_checkpoints () {
        foreach (Fobj F in GameController.GAME.level.FOBJS)
            if (F && F.is_checkpoint)
                F.is_checkpoint.set_opened(true);

    }
		
	
	/// <summary>
	/// Restores the victim lists from the _CP copies, then moves the hero to the checkpoint. If a
	/// checkpoint object is at that spot, it removes targeted victims that died before the save and
	/// applies the checkpoint's item rules. It then handles each target: evacuated victims are
	/// counted and removed, opened ones move to a free neighbouring tile, objects with a checkpoint
	/// place go back there, and other objects are removed, with broken_place leaving a hole.
	/// Finally the checkpoint object is destroyed.
	/// </summary>
	public void load_checkpoint () {
        dead_victims =new List<Vector3>();
        foreach (Vector3 V in dead_victims_CP)
                    dead_victims.Add(V);

			evaq_victims =new List<Vector3>();
			foreach (Vector3 V in evaq_victims_CP)
				evaq_victims.Add(V);
			open_victims = new List<Vector3>();
			foreach (Vector3 V in open_victims_CP)
				open_victims.Add(V);
		
		
		
		print("load CP");
		GameController.GAME.grid_remove_obj (GameController.GAME.level.heroT.position, GameController.GAME.level.heroO);
		GameController.GAME.level.heroO.SetPosition(checkpoint);
		Fobj FF =GameController.GAME.get_Fobj(GameController.GAME.level.heroT.position, null);
		if(FF && FF.is_checkpoint){
                    foreach (Vector3 V3 in dead_victims ) {
                        LevelObject V1 = GameController.GAME.get_obj(V3, null);
                        if (V1 && V1.name == "victim" && FF.Targets.Contains(V1.gameObject))
                            Destroy(V1.gameObject);
                    }
            check_point CP =FF.GetComponent<check_point>();
            if (CP) {
                if (CP.empty_jetpack)
                    GameController.GAME.level.heroS.set_item_count("jetpack", 0);
                GameController.GAME.level.heroS.set_item_enable("shotgun", CP.shotgun_enable);
                GameController.GAME.level.heroS.set_item_enable("grenade", CP.grenade_enable);
                GameController.GAME.level.heroS.set_item_enable("jetpack", CP.jetpack_enable);
            }
            foreach (GameObject GO in FF.Targets ) {
				if(GO!=null) {
					print (GO);
					LevelObject V1 =GO.GetComponent<LevelObject>();
					Fobj F =GO.GetComponent<Fobj>();

					if(V1 && V1.name == "victim") {
						// Membership is tested by Vstart, so a victim's state is looked up by
						// where it started.
						if(evaq_victims_CP.Contains(V1.Vstart)) {
							GameController.Player.saved_lvl_victims ++;
							Destroy(V1.gameObject);
						}
						else if(open_victims_CP.Contains(V1.Vstart)) {
							// Tries the four tiles beside the checkpoint in random order and takes
							// the first one inside the world with no other object on it. If none
							// is free, the victim stays where it is.
							List<Vector3> Vs = new List<Vector3>();
							Vs.Add(checkpoint+new Vector3(0,0,1));
							Vs.Add(checkpoint+new Vector3(0,0,-1));
							Vs.Add(checkpoint+new Vector3(1,0,0));
							Vs.Add(checkpoint+new Vector3(-1,0,0));
							Vs = GameController.Events.ShuffleV3List(Vs);
							foreach(Vector3 V in Vs){
								if(!GameController.GAME.out_of_world(V) && !GameController.GAME.get_obj(V,V1)){
									V1.SetPosition(V);
									break;
								}
							}
						}
					} else if(V1 && V1.use_checkpoint_place){
						GameController.GAME.grid_remove_obj(V1.transform.position, V1);
						V1.SetPosition(V1.checkpoint_place);
					} else {
						if(F && F.name == "broken_place")
							GameController.GAME.add_obj("hole",GO.transform.position).GetComponent<HoleTile>().add_this_hole();
						// Removed from OBJS before destruction so that later scans of the level's
						// object list don't meet it.
						GameController.GAME.level.OBJS.Remove(V1); Destroy(GO);
                    }
                    
                
				}
            }
            Destroy(FF.gameObject);
			}
	}
	/// <summary>
	/// Records the hero's tile in this level as an opened checkpoint and saves, so that set_global
	/// reopens it on later loads.
	/// </summary>
	public void add_checkpoint () {
		_global_progress G1 =new _global_progress();
		G1.pos =GameController.GAME.level.heroT.position;G1.level =GameController.GAME.level.name;
		opened_checkpoints.Add(G1);
		GameController.SaveLoad.save_progress ();
	}
	/// <summary>
	/// Copies the three victim lists into fresh _CP lists, so later changes to the live lists stay
	/// out of the saved state, and stores the hero's tile as the checkpoint. A checkpoint object at
	/// that tile destroys its checkpoint-type targets and then itself, and two effects mark the
	/// spot above the hero.
	/// </summary>
	public void set_checkpoint () {
        GameController.GAME.play_sound("get_checkpoint", true,false);
        dead_victims_CP = new List<Vector3>();
        foreach (Vector3 V in dead_victims)
            dead_victims_CP.Add(V);

        evaq_victims_CP = new List<Vector3>();
        foreach (Vector3 V in evaq_victims)
			evaq_victims_CP.Add (V);
		open_victims_CP =new List<Vector3>();
		foreach (Vector3 V in open_victims)
			open_victims_CP.Add(V);
		
		
		use_checkpoint = true;
		checkpoint = GameController.GAME.level.heroT.position;
		Fobj FF =GameController.GAME.get_Fobj(GameController.GAME.level.heroT.position, null);
		if(FF && FF.is_checkpoint){
			foreach (GameObject GO in FF.Targets)
				if(GO) {
                    Fobj O = GO.GetComponent<Fobj>();
                    if (O && O.is_checkpoint)
                        Destroy(GO);
                }
			Destroy(FF.gameObject);
		}
		
		GameController.GAME.add_effect ("add_checkpoint", GameController.GAME.level.heroT.position+new Vector3(0,1f,0), 1);
		GameController.GAME.add_effect ("add_plus", GameController.GAME.level.heroT.position+new Vector3(-0.45f,1f+0.1f,0), 1); 
		
	}
	/// <summary>
	/// Refreshes the victim totals and the group display for the new group.
	/// </summary>
	public void change_cur_levels_group (int step) {
        // step is added to the group index, with no range limit applied here.
        cur_levels_group += step;
        GameController.Interface.print_opened_victims();
        GameController.Interface.set_levels_group();
    }
	/// <summary>
	/// Shifts CurDate by whole days, with negative values moving it back, and refreshes the daily
	/// button; prepare_daily resets it to now.
	/// </summary>
	public void change_player_CurDate(int day) {
        CurDate += TimeSpan.FromDays(day);
        GameController.Interface.set_daily_btn(); 
    }
    /// <summary>
    /// CurDate keeps the time of day, while today is cut to midnight.
    /// </summary>
    public void prepare_daily() {
      CurDate=  System.DateTime.Now;
       today = System.DateTime.Now.Date;
    }
    
}
