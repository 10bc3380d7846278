/*
 * Scene trigger whose public methods are hooked up as event targets to show tutorials, report the
 * end of a level, load levels, move level objects to their checkpoint places and queue game
 * events. A trigger can own child triggers: Start marks them as children so that only the parent
 * registers in the level's TRIGGERS list, and destroying the parent also destroys the children.
 * Most handlers destroy the trigger's GameObject after acting, so each fires once.
 */
using UnityEngine;
using System.Collections.Generic;

public class trigger : MonoBehaviour {
	
	public GameObject mesh;
	
	public UnityEngine.Events.UnityEvent trigger_event;
	
	public List<Transform> childs;
	public bool is_child;
	
	void Start () {
		
		// Null entries are dropped so the loop below can call GetComponent on every child.
		childs.RemoveAll(delegate (Transform child) {
			return child == null;
		});
		
		foreach(Transform T in childs) {
			// Every listed child must carry a trigger component; its own child list is emptied so
			// it cannot destroy others.
			trigger TR = T.GetComponent<trigger>();
				TR.childs = new List<Transform>();
				TR.is_child = true;
		}
		
		// Children are not registered, so the level list tracks only parent triggers.
		if (!GameController.GAME.level.TRIGGERS.Contains(this) & !is_child)
			GameController.GAME.level.TRIGGERS.Add(this);
		
		if (mesh) mesh.active = false;
	}	
	
	
	void Update () {
	
	}
	
	public void enable_tutor_grenade() {
		GameController.Interface.tutor_item.target = GameController.Interface.tutor_item.target_gren;
		GameController.Interface.tutor_item.gameObject.active = true;
		Destroy(gameObject);
	}
	public void enable_tutor_jetpack() {
		GameController.Interface.tutor_item.target = GameController.Interface.tutor_item.target_jet;
		GameController.Interface.tutor_item.gameObject.active = true;
		Destroy(gameObject);
	}
	public void enable_tutor_move(bool B) {
		GameController.Interface.tutor_move.active = B;
		Destroy(gameObject);
	}
	public void enable_tutor_attack(bool B) {
		GameController.Interface.tutor_attak.active = B;
		Destroy(gameObject);
	}

	public void fin_level_report() {
		
		// The victims found during the level are recorded as evacuated and added to the saved
		// count before the report is shown.
		GameController.Player.evaq_victims = GameController.Player.open_victims;
		GameController.Player.saved_lvl_victims += GameController.Player.open_victims.Count;
		GameController.Player.add_opened_victims();
		
		GameController.Interface.report_level_stat();
	}
	public void load_level(string lvl) {
		GameController.GAME.load_level(lvl);
	}
	public void to_checkpoint_place(LevelObject O) {
		GameController.GAME.grid_remove_obj(O.transform.position, O);
		O.SetPosition(O.checkpoint_place);
		if (O.name == "battery") GameController.Events.add_EV("EV_check_gates",false);
		// Only this trigger component is destroyed, not its GameObject; OnDestroy still runs for
		// it.
		Destroy(this);
	}
	public void load_next_level() {
		GameController.GAME.load_next_level();
	}
	public void report_screen_orintation() {
		GameController.ANAL.report_screen_orintation();
		Destroy(gameObject);
	}
	public void goto_main_menu() {
		GameController.GAME.goto_main_menu();
	}
	//level_01
	public void add_EV_level_01_end() {
		GameController.Interface.show_group("");
		// DestroyImmediate runs OnDestroy at once, so the trigger leaves TRIGGERS before the
		// events are queued.
		DestroyImmediate(gameObject);
		GameController.Events.add_EV("EV_check_hiden_ene",false);
		GameController.Events.add_EV("EV_show_aims",false);
		GameController.Events.add_EV_level_01_end();
	}
	
	public void destroy_thisGO() {
		Destroy(gameObject);
	}
	public void destroy_thisGO_and_check_hiden_ene() {
		DestroyImmediate(gameObject);
		GameController.Events.add_EV("EV_check_hiden_ene",false);
		GameController.Events.add_EV("EV_show_aims",false);
	}
	public void show_game_object(GameObject Go) {
		if (Go) Go.active = true;
		Destroy(gameObject);
	}
	public void show_group(string group_name) {
		GameController.Interface.show_group(group_name);
		Destroy(gameObject);
	}
	public void show_hiden_ene_focus(Enemy E) {
		GameController.Events.add_EV_show_hiden_ene_focus(E);
	}
	public void move_obj_to_CP(LevelObject O) {
		print("move_obj_to_CP");
		print(O.ToPosition);
		// The object is taken out of the grid at its old target cell and added at the checkpoint
		// cell, and both path ends are set so it does not animate between them.
		GameController.GAME.grid_remove_obj(O.ToPosition, O);
		O.transform.position = O.checkpoint_place;
		O.FromPosition = O.checkpoint_place;
		O.ToPosition = O.checkpoint_place;
		GameController.GAME.grid_add_obj(O.ToPosition, O);
		print(O.ToPosition);
		GameController.Events.add_EV("EV_check_gates", false);
	}	
		

	//destroy childs
	void OnDestroy() {
		// Destroying a parent trigger also destroys its children, skipping any already destroyed.
		foreach(Transform T in childs) {
			// Each child is itself a trigger, so its own OnDestroy also removes it from TRIGGERS.
			if (T != null) Destroy(T.gameObject);
		}
		GameController.GAME.level.TRIGGERS.Remove(this);
	}
}
