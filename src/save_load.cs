/*
 * Persists and restores the game's state through PlayerPrefs: skins and the current hero,
 * settings, and progress, which is the current level, coins, three lists of per-level records and
 * per-level victim and coin counters. Awake can wipe every key first, then runs load_all, which
 * loads skins, settings and progress in that order and applies the screen orientation. Every value
 * is read into and written from the shared static GameController.Player and GameController.GAME
 * objects. Booleans are stored as ints 1 or 0. Each list is stored as a count key plus keys
 * indexed 0..count-1, so saving and loading must use the same key names.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class save_load : MonoBehaviour {

	public bool clear_on_start = false;
	
	void Awake() {
		// The wipe runs before load_all, so with clear_on_start set every value keeps its
		// in-memory default.
		if (clear_on_start) clear_all_saves();
		load_all(); //fisrt load
	}

	public void save_cur_daily() {
		// The key is the current date's string form, so each calendar day gets its own flag.
		save_bool(GameController.Player.CurDate.Date.ToString(), true);
	}

	//save_skins
	public void save_skins() {
		// Each character's open flag is keyed by its name, so two characters with the same name
		// share one key.
		foreach(GameController._chars C in GameController.GAME.CHARS)
			save_bool(C.name, C.opened);
		PlayerPrefs.SetInt("cur_hero", GameController.Player.cur_hero);
	}
	//load_skins
	public void load_skins() {
		// A character with no saved key keeps its in-memory opened value.
		for(int J = 0; J < GameController.GAME.CHARS.Length; J++)
			if (PlayerPrefs.HasKey(GameController.GAME.CHARS[J].name)) 
				GameController.GAME.CHARS[J].opened = load_bool(GameController.GAME.CHARS[J].name);
		if (PlayerPrefs.HasKey("cur_hero")) GameController.Player.cur_hero = PlayerPrefs.GetInt("cur_hero");
	}

	// save_all
	public void save_all() {
		save_skins(); save_sets(); save_progress();
	}
	//load_all
	public void load_all() {
		// Settings are loaded before apply_sets, so the orientation is set from the saved
		// hold_orientation.
		load_skins(); load_sets(); load_progress();
		apply_sets();
	}
	//reset progress
	public void reset_all() {
		for(int J = 0; J < GameController.GAME.CHARS.Length; J++) {
			// Only the first character stays open after a reset.
			if (J == 0) GameController.GAME.CHARS[J].opened = true;
				else GameController.GAME.CHARS[J].opened = false;
		}
		GameController.Player.cur_hero = 0;
		
		GameController.Player.enable_sound = true;
		GameController.Player.enable_music = true;
		GameController.Player.enable_dpad = false;
		GameController.Player.unlock_checkpoints = false;
		GameController.Player.daily_open = false;
		GameController.Player.flip_control = false;
		GameController.Player.start_from_first_lvl = false;
		GameController.Player.hold_orientation = 0;
		GameController.Player.cur_level = 1;
		// Fresh empty lists replace the old ones rather than clearing them in place.
		GameController.Player.saved_npc = new List<player._global_progress>();
		GameController.Player.opened_coins = new List<player._global_progress>();
		GameController.Player.opened_checkpoints = new List<player._global_progress>();
		// Only the first 25 entries of each group's per-level arrays are zeroed, the same range
		// save_progress and load_progress use.
		for(int G = 0; G < GameController.GAME.levels_group.Length; G++)
			for(int L = 0; L < 25; L++) {
				GameController.GAME.levels_group[G].victim_max[L] = 0;
				GameController.GAME.levels_group[G].victim_opened[L] = 0;
				GameController.GAME.levels_group[G].coin_max[L] = 0;
				GameController.GAME.levels_group[G].coin_opened[L] = 0;
			} 
		// Coins are held in encoded form, so zero is passed through EncodeId rather than stored
		// directly.
		GameController.Player.coins = GameController.EncodeId(0);
	}

	//save_sets
	public void save_sets() {
		save_bool("enable_sound", GameController.Player.enable_sound);
		save_bool("enable_music", GameController.Player.enable_music);
		save_bool("enable_dpad", GameController.Player.enable_dpad);
		save_bool("unlock_checkpoints", GameController.Player.unlock_checkpoints);
		save_bool("daily_open", GameController.Player.daily_open);
		save_bool("flip_control", GameController.Player.flip_control);
		save_bool("start_from_first_lvl", GameController.Player.start_from_first_lvl);
		// Orientation is an int setting, so it is written with SetInt instead of save_bool.
		PlayerPrefs.SetInt("hold_orientation", GameController.Player.hold_orientation);
	}
	//load_sets
	public void load_sets() {
		// Each setting is read only when its key exists, so a first run keeps the defaults from
		// the player object.
		if (PlayerPrefs.HasKey("enable_sound")) GameController.Player.enable_sound = load_bool("enable_sound");
		if (PlayerPrefs.HasKey("enable_music")) GameController.Player.enable_music = load_bool("enable_music");
		if (PlayerPrefs.HasKey("enable_dpad")) GameController.Player.enable_dpad = load_bool("enable_dpad");
		if (PlayerPrefs.HasKey("unlock_checkpoints")) GameController.Player.unlock_checkpoints = load_bool("unlock_checkpoints");
		if (PlayerPrefs.HasKey("daily_open")) GameController.Player.daily_open = load_bool("daily_open");
		if (PlayerPrefs.HasKey("flip_control")) GameController.Player.flip_control = load_bool("flip_control");
		if (PlayerPrefs.HasKey("start_from_first_lvl")) GameController.Player.start_from_first_lvl = load_bool("start_from_first_lvl");
		if (PlayerPrefs.HasKey("hold_orientation")) GameController.Player.hold_orientation = PlayerPrefs.GetInt("hold_orientation");
	}

	//применение сохраненных данных
	void apply_sets() {
		GameController.Player.apply_screen_orintation();
	}

	//save_progress
	public void save_progress() {
		PlayerPrefs.SetInt("cur_level", GameController.Player.cur_level); //уровень из которого начинать
		// Coins are written decoded under "coins"; load_progress does not read this key and
		// restores coins from "total".
		PlayerPrefs.SetInt("coins", GameController.decod(GameController.Player.coins));
		
		PlayerPrefs.SetInt("saved_npc_count_list", GameController.Player.saved_npc.Count);
		if (GameController.Player.saved_npc.Count > 0)
			for(int I = 0; I < GameController.Player.saved_npc.Count; I++) {
				PlayerPrefs.SetString("PL_saved_npc_level_"+I.ToString(), GameController.Player.saved_npc[I].level);
				PlayerPrefs.SetInt("PL_saved_npc_level_group_"+I.ToString(), GameController.Player.saved_npc[I].level_group);
				PlayerPrefs.SetInt("PL_saved_npc_count_"+I.ToString(), GameController.Player.saved_npc[I].count);
			}
		
		PlayerPrefs.SetInt("opened_coins_count_list", GameController.Player.opened_coins.Count);
		if (GameController.Player.opened_coins.Count > 0)
			for(int I = 0; I < GameController.Player.opened_coins.Count; I++) {
				PlayerPrefs.SetString("PL_opened_coins_level_"+I.ToString(), GameController.Player.opened_coins[I].level);
				PlayerPrefs.SetInt("PL_opened_coins_level_group_"+I.ToString(), GameController.Player.opened_coins[I].level_group);
				// A position is written as x_y_z in the invariant culture, for example (1.5, 0,
				// -2) becomes "1.5_0_-2", and load_progress splits it on '_'.
				PlayerPrefs.SetString("PL_opened_coins_pos_"+I.ToString(), GameController.Player.opened_coins[I].pos.x.ToString(CultureInfo.InvariantCulture)+"_"+GameController.Player.opened_coins[I].pos.y.ToString(CultureInfo.InvariantCulture)+"_"+GameController.Player.opened_coins[I].pos.z.ToString(CultureInfo.InvariantCulture));
			}
		
		PlayerPrefs.SetInt("opened_checkpoints_count_list", GameController.Player.opened_checkpoints.Count);
		if (GameController.Player.opened_checkpoints.Count > 0)
			for(int I = 0; I < GameController.Player.opened_checkpoints.Count; I++) {
				PlayerPrefs.SetString("PL_opened_checkpoints_level_"+I.ToString(), GameController.Player.opened_checkpoints[I].level);
				PlayerPrefs.SetInt("PL_opened_checkpoints_level_group_"+I.ToString(), GameController.Player.opened_checkpoints[I].level_group);
				PlayerPrefs.SetString("PL_opened_checkpoints_pos_"+I.ToString(), GameController.Player.opened_checkpoints[I].pos.x.ToString(CultureInfo.InvariantCulture)+"_"+GameController.Player.opened_checkpoints[I].pos.y.ToString(CultureInfo.InvariantCulture)+"_"+GameController.Player.opened_checkpoints[I].pos.z.ToString(CultureInfo.InvariantCulture));
			}
			
		// Keys take the form victim_max_LG=0_L=3, combining group and level index.
		for(int G = 0; G < GameController.GAME.levels_group.Length; G++)
			for(int L = 0; L < 25; L++) {
				PlayerPrefs.SetInt("victim_max_LG="+G.ToString()+"_L="+L.ToString(), GameController.GAME.levels_group[G].victim_max[L]);
				PlayerPrefs.SetInt("victim_opened_LG="+G.ToString()+"_L="+L.ToString(), GameController.GAME.levels_group[G].victim_opened[L]);
				PlayerPrefs.SetInt("coin_max_LG="+G.ToString()+"_L="+L.ToString(), GameController.GAME.levels_group[G].coin_max[L]);
				PlayerPrefs.SetInt("coin_opened_LG="+G.ToString()+"_L="+L.ToString(), GameController.GAME.levels_group[G].coin_opened[L]);
			} 

		// The encoded coin value is stored as value times 5 plus 133; load_progress reverses it,
		// for example 10 is stored as 183 and (183 - 133) / 5 gives back 10.
		PlayerPrefs.SetInt("total", GameController.Player.coins * 5 + 133);
	}

	//load_progress
	public void load_progress() {
	
		//cur_level
		if (PlayerPrefs.HasKey("cur_level")) GameController.Player.cur_level = PlayerPrefs.GetInt("cur_level");
		
		// Without a count key the count stays 0 and no entries are read.
		int SVNPC = 0;
		if (PlayerPrefs.HasKey("saved_npc_count_list")) SVNPC = PlayerPrefs.GetInt("saved_npc_count_list");
		if (SVNPC > 0)
			for(int I = 0; I < SVNPC; I++) {
				player._global_progress svn = new player._global_progress();
					svn.level = PlayerPrefs.GetString("PL_saved_npc_level_"+I.ToString());
					svn.level_group = PlayerPrefs.GetInt("PL_saved_npc_level_group_"+I.ToString());
					svn.count = PlayerPrefs.GetInt("PL_saved_npc_count_"+I.ToString());
				// Entries are appended to whatever saved_npc already holds.
				GameController.Player.saved_npc.Add(svn);
			}
			
		int OPEN = 0;
		if (PlayerPrefs.HasKey("opened_coins_count_list")) OPEN = PlayerPrefs.GetInt("opened_coins_count_list");
		if (OPEN > 0)
			for(int I = 0; I < OPEN; I++) {
				player._global_progress coin = new player._global_progress();
					coin.level = PlayerPrefs.GetString("PL_opened_coins_level_"+I.ToString());
					coin.level_group = PlayerPrefs.GetInt("PL_opened_coins_level_group_"+I.ToString());
					// Saved and parsed in the invariant culture, so a change of device culture reads the same.
					string[] vs = PlayerPrefs.GetString("PL_opened_coins_pos_"+I.ToString()).Split(char.Parse("_"));
					// A position string without two '_' separators leaves too few parts, and
					// indexing vs[2] then throws.
					coin.pos = new Vector3(float.Parse(vs[0], CultureInfo.InvariantCulture), float.Parse(vs[1], CultureInfo.InvariantCulture), float.Parse(vs[2], CultureInfo.InvariantCulture));
				GameController.Player.opened_coins.Add(coin);
			}
			
		int OPCH = 0;
		if (PlayerPrefs.HasKey("opened_checkpoints_count_list")) OPCH = PlayerPrefs.GetInt("opened_checkpoints_count_list");
		if (OPCH > 0)
			for(int I = 0; I < OPCH; I++) {
				player._global_progress checkpoint = new player._global_progress();
					checkpoint.level = PlayerPrefs.GetString("PL_opened_checkpoints_level_"+I.ToString());
					checkpoint.level_group = PlayerPrefs.GetInt("PL_opened_checkpoints_level_group_"+I.ToString());
					string[] vs = PlayerPrefs.GetString("PL_opened_checkpoints_pos_"+I.ToString()).Split(char.Parse("_"));
					checkpoint.pos = new Vector3(float.Parse(vs[0], CultureInfo.InvariantCulture), float.Parse(vs[1], CultureInfo.InvariantCulture), float.Parse(vs[2], CultureInfo.InvariantCulture));
				GameController.Player.opened_checkpoints.Add(checkpoint);
			}
		
		// All four counters of a level are read only when its victim_max key exists, since
		// save_progress writes the four together.
		for(int G = 0; G < GameController.GAME.levels_group.Length; G++)
			for(int L = 0; L < 25; L++) {
				if (PlayerPrefs.HasKey("victim_max_LG="+G.ToString()+"_L="+L.ToString())) {
					GameController.GAME.levels_group[G].victim_max[L] = PlayerPrefs.GetInt("victim_max_LG="+G.ToString()+"_L="+L.ToString());
					GameController.GAME.levels_group[G].victim_opened[L] = PlayerPrefs.GetInt("victim_opened_LG="+G.ToString()+"_L="+L.ToString());
					GameController.GAME.levels_group[G].coin_max[L] = PlayerPrefs.GetInt("coin_max_LG="+G.ToString()+"_L="+L.ToString());
					GameController.GAME.levels_group[G].coin_opened[L] = PlayerPrefs.GetInt("coin_opened_LG="+G.ToString()+"_L="+L.ToString());
				}
			} 

		if (PlayerPrefs.HasKey("total")) GameController.Player.coins = (PlayerPrefs.GetInt("total") - 133)/5;
	}
	
	void Update () {
	
	}
	
	public void clear_all_saves() {
		PlayerPrefs.DeleteAll();
	}
	
	/// <summary>
	/// Writes 1 for true and 0 for false.
	/// </summary>
	void save_bool(string Pname, bool prop) {
		PlayerPrefs.SetInt(Pname, bool2int(prop));
	}
	bool load_bool(string Pname) {
		// A missing key reads as 0 and so as false; callers check HasKey first where a default
		// must be kept.
		return int2bool(PlayerPrefs.GetInt(Pname));
	}
	
	
	int bool2int(bool B) {
		if (B) return 1; else return 0;
	}
	bool int2bool(int I) {
		// Any nonzero value counts as true.
		if (I == 0) return false; else return true;
	}
	
	
	
}
