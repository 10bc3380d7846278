/*
 * Keeps the player's item slots, their HUD counters and the hero's animation frames in step with
 * the game's event queue. Start's setup runs once: it clones each item's aim, binds HUD labels by
 * item name, loads counts and limits from the chosen character on daily levels or fixed values
 * otherwise, and sets life. Every count setter refreshes the HUD through update_indicators, which
 * also resets the standing frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PlayerController : MonoBehaviour {
	
   [System.Serializable] public class HeroItem {
		public string name;
		public Aim AIM;
		public Text indicator;
		public Text modiferT;
				
		/// <summary>
		/// Only items[0] reads this: it makes the first end_phase skip the reload and is then false
		/// for good.
		/// </summary>
		internal bool skip_reload = true;
		
		public bool enable = true;
		public int count = 1;
		public int maxcount = 3;
		
		public int modifer_count;
		
		public AnimationCurve use;
		public string sound = "";

		public string modifer = "";
		
		public float stay_frame = 1;
		public float walk_frame = 1;

		public string select_sound = "";
	}
	
	
	public List<HeroItem> items = new List<HeroItem>();

	public List<LevelObject> victims;
	public int cur_item;
	public bool infinity_GUN_powerUP;
	
	public int max_life = 2;
	
	public bool hit_door;
	
	LevelObject OBJ;

	internal Transform target;
	
	float event_phase;
	
	public MeshRenderer skin;
	
	bool start_finished;
	/// <summary>
	/// &amp;&amp; binds tighter than ||, so frame 10 shows while the head event's phase is under
	/// 0.9, or whenever life is enabled and below 1.
	/// </summary>
	public void veloc_anim() {		if(GameController.Events.EventQueue.Count > 0 && GameController.Events.EventQueue[0].phase < 0.9f || OBJ.life_enable && OBJ.life < 1)		{			OBJ.Animation.setframe(10 );		}		else {stay_anim();}}
	
	public void stay_anim() { if(items[cur_item].enable == false && cur_item == 0) {OBJ.Animation.setframe(0);} else {OBJ.Animation.setframe(items[cur_item].stay_frame);}}
	
	public void walk_anim() {
		float phaseZ = 0; float phaseX = 0; float phase = 0;

		
		if(GameController.Events.EventQueue.Count > 0) {
			phase = 1-GameController.Events.EventQueue[0].phase;
			if(OBJ.FromPosition.z < OBJ.ToPosition.z) {phaseZ = Mathf.Sin((phase-0.15f)*180*Mathf.Deg2Rad); phaseX = Mathf.Cos((phase)*180*Mathf.Deg2Rad);}
			if(OBJ.FromPosition.z > OBJ.ToPosition.z) {phaseZ = -Mathf.Sin((phase-0.15f)*180*Mathf.Deg2Rad); phaseX = -Mathf.Cos((phase)*180*Mathf.Deg2Rad);}
			if(OBJ.FromPosition.z == OBJ.ToPosition.z) {phaseZ = Mathf.Cos((phase-0.25f)*180*Mathf.Deg2Rad); phaseX = Mathf.Sin((phase*0.75f-0.25f)*180*Mathf.Deg2Rad)*0.5f;}
		}
		
		// Example moving toward +z with phase 0.5: phaseZ = sin(0.35π) ≈ 0.89 and phaseX =
		// cos(0.5π) = 0, so the child's x scale becomes 1 - 0.89*0.5*0.3 ≈ 0.87 and z stays 1;
		// with no event queued every factor is 0 and the scale stays 1.
		transform.GetChild(0).localScale = new Vector3(1,1,1) - new Vector3(phaseZ, 0, phaseX)*phase*0.3f;
		
		// The walking frame is used only while the head event's phase is between 0.2 and 0.8; a
		// disabled first item that is selected uses frames 12 and 0 instead of the item's own
		// frames.
		if(GameController.Events.EventQueue.Count > 0 && GameController.Events.EventQueue[0].phase >0.2f && GameController.Events.EventQueue[0].phase < 0.8f) 	{			    if(items[cur_item].enable == false && cur_item == 0) {OBJ.Animation.setframe(12);} else {OBJ.Animation.setframe(items[cur_item].walk_frame);}		}
				                                                                             else {               if(items[cur_item].enable == false && cur_item == 0) {OBJ.Animation.setframe(0);} else {OBJ.Animation.setframe(items[cur_item].stay_frame);}}
	}
	
	public AnimatedUV AUV_jet;
	public void Start () {		AUV_jet.gameObject.active = false;
		
		// Lets Start be called again without redoing setup; AUV_jet is still hidden on every call.
		if(!start_finished) {
		
			if(!GameController.GAME.level.lvl) 				{				GameController.GAME.level.lvl = (level) FindObjectOfType(typeof(level));				}
			
			start_finished = true;
					
			if(skin) 				{				skin.material = GameController.GAME.CHARS[GameController.Player.cur_hero].skin;				}
			
			OBJ = transform.GetComponent<LevelObject>();
			
			foreach(HeroItem I in items) {
				
				// Replaces the prefab reference with a clone placed beside the player, so each
				// item afterwards refers to its own aim instance.
				if(I.AIM) {I.AIM = Instantiate(I.AIM.gameObject, transform.position, Quaternion.identity).GetComponent<Aim>();
						   I.AIM.gameObject.active = false; I.AIM.transform.parent = transform.parent;
						   I.AIM.npc = 1; I.AIM.root = transform;
						   // Items not named shotgun, grenade or jetpack keep their assigned
						   // indicator; update_indicators needs one on every enabled item.
						   if(I.name == "shotgun") {I.indicator = GameController.Interface.it_shotgun.transform.GetChild(0).GetComponent<Text>(); I.modiferT = GameController.Interface.it_shotgun.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>();}
						   if(I.name == "grenade") {I.indicator = GameController.Interface.it_grenade.transform.GetChild(0).GetComponent<Text>();}
						   if(I.name == "jetpack") {I.indicator = GameController.Interface.it_jetpack.transform.GetChild(0).GetComponent<Text>();}
						   if(!GameController.GAME.level.AIMS.Contains(I.AIM)) {GameController.GAME.level.AIMS.Add(I.AIM);};
				}
			}
			
			if(GameController.GAME.level.lvl.is_daily)
				 {
					 max_life = GameController.GAME.CHARS[GameController.Player.cur_hero].max_health;
					
					 // Daily levels take health and item limits from the current character;
					 // grenades and jetpacks start empty and the shotgun starts full.
					 set_item_count("grenade"		, 0); 
					 set_item_MAXcount("grenade"	, GameController.GAME.CHARS[GameController.Player.cur_hero].max_grenade);

					 set_item_count("jetpack"		, 0); 
					 set_item_MAXcount("jetpack"	, GameController.GAME.CHARS[GameController.Player.cur_hero].max_jetpack);

					 set_item_count("shotgun"		, GameController.GAME.CHARS[GameController.Player.cur_hero].max_shotgun); 
					 set_item_MAXcount("shotgun"	, GameController.GAME.CHARS[GameController.Player.cur_hero].max_shotgun);
					 infinity_GUN_powerUP = GameController.GAME.CHARS[GameController.Player.cur_hero].infinity_shotgun_powerUP;
			     }
			     else
			     {
					 max_life = GameController.Player.MAX_LIFE;
					
					 set_item_count("grenade"		, 0); 
					 set_item_MAXcount("grenade"	, 2);

					 set_item_count("jetpack"		, 1); 
					 set_item_MAXcount("jetpack"	, 1);

					 set_item_count("shotgun"		, 2); 
					 set_item_MAXcount("shotgun"	, 2);
					 infinity_GUN_powerUP = false;
				 }


			OBJ.life = max_life;
		    
		    cur_item = 0;
		    
		    update_indicators();
		}
	}
	
	public void add_item_count(string name, int count){
		// Only the upper bound is applied here. Any negative change uses one modifier charge and
		// clears the modifier once charges reach zero: with modifer_count 1, a change of -1 leaves
		// 0 and an empty modifer. An unknown name changes nothing and skips the refresh.
		foreach(HeroItem I in items) {if(I.name == name) {I.count += count; if(I.count > I.maxcount) {I.count = I.maxcount;}
			if(count < 0)
			{
				if(I.modifer_count > 0) {I.modifer_count--;}
				if(I.modifer_count == 0)		  { I.modifer = ""; }
			}
			update_indicators();return;}}}
	
	public void update_indicators()
	{
		foreach(HeroItem I in items) {
		
			if(I.enable)
			{
				// Reapplied on every refresh, so the shotgun keeps 99 modifier charges, which are
				// shown as the infinity sign because they are 90 or more.
				if(infinity_GUN_powerUP && I.name == "shotgun")
				{
					print("infinity_GUN_powerUP");
					I.modifer = "shotgun_powerUP";
					I.modifer_count = 99;
				}
				
				I.indicator.transform.parent.gameObject.active = true;
				
				Button		_button = I.indicator.transform.parent.GetComponent<Button>();
				SpriteRenderer _rend   = I.indicator.transform.GetChild(0).GetComponent<SpriteRenderer>();
				
				
				if(I.modiferT)
				{
					if(I.modifer_count > 0 && I.modifer != "")
					{
						I.modiferT.transform.parent.gameObject.active = true;
						if(I.modifer_count < 90) { I.modiferT.text = I.modifer_count.ToString(); }
							                else { I.modiferT.text = "<size=40>∞</size>"; }
					}
					else
					{
						I.modiferT.transform.parent.gameObject.active = false;
					}
				}
				
				
				// An empty first item stays clickable but turns red; any other empty item has its
				// button disabled.
				if(I.count < 1) 
				{if(items.IndexOf(I) != 0)
					{ _button.interactable = false;}
				 else
					{ _rend.color = new Color(0.61176f, 0.03500f, 0.03500f);}     
				}
				else
				{
					_rend.color = new Color(0.85490f, 0.57640f, 0.16470f); _button.interactable = true;              
				}
				
				
				if(items.IndexOf(I) == cur_item)
				{
					_rend.enabled = true;
				}else{
					_rend.enabled = false;
				}
				
				if(I.indicator) {I.indicator.text = I.count + "/" + I.maxcount;}
			}
			else
			{
				I.indicator.transform.parent.gameObject.active = false;
			}
			
		}
		
		GameController.Interface.update_screen_control_pos();
		stay_anim();
	}
	
	/// <summary>
	/// Returns -1 when no item has the name; end_phase indexes with it, so a shotgun item is needed
	/// there.
	/// </summary>
	public int item_I(string name)	{		for(int I=0;I<items.Count;I++) 		{			if(items[I].name == name) {return I;} 		}		return -1;	}
	
	/// <summary>
	/// These setters change only the first item with the name and refresh the HUD at once.
	/// </summary>
	public void set_item_enable(string name, bool enable) {foreach(HeroItem I in items) {if(I.name == name) {I.enable = enable; update_indicators(); return;}}}
	
	public void set_item_count(string name, int    count) {foreach(HeroItem I in items) {if(I.name == name) {I.count = count; update_indicators(); return;}}}
	
	public void set_item_modifer_count(string name, int    modifer_count) {foreach(HeroItem I in items) {if(I.name == name) {I.modifer_count = modifer_count; update_indicators(); return;}}}
	
	public void set_item_MAXcount(string name, int maxcount) {foreach(HeroItem I in items) {if(I.name == name) {I.maxcount = maxcount; update_indicators(); return;}}}
	
	public void start_phase()
	{
		if(items[cur_item].AIM)
		{
			items[cur_item].AIM.gameObject.active = false;
		}
	}
	
	public void end_phase()
	{	
		hit_door = false;
		
		if(!items[0].skip_reload)
		{
		    // Reloads one shell per completed phase while below maxcount; a positive
		    // add_item_count leaves modifier charges alone.
		    if(items[item_I("shotgun")].count < items[item_I("shotgun")].maxcount)
		    {
				GameController.GAME.play_sound("load_gun", true, true);
				add_item_count("shotgun", 1);
		    }
		} else {items[0].skip_reload = false;}
		
	}

	void Update () {
	}
	
	/// <summary>
	/// The aims were cloned in Start, so they are destroyed together with the player.
	/// </summary>
	void OnDestroy() {if(OBJ.life < 1) {GameController.GAME.hero_dead();}
			      foreach(HeroItem I in items) {if (I.AIM) {Destroy(I.AIM.gameObject);}}}
}
