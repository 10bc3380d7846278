/*
 * Opens a gate once every battery place holds an object named battery and every object in gobjs
 * has been destroyed, then animates the change. A gate with no parent_gate decides the state and
 * pushes its opened flag and animation phase to its child gates, which only mirror it. While
 * opened, the gate's object is hidden from get_obj lookups.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PuzzleGate : MonoBehaviour {
	internal LevelObject OBJ;
	
		// Use this for initialization
		void Awake () { 
			OBJ = transform.GetComponent<LevelObject>();
	}

	public MeshRenderer MR;
	
	public bool opened;
	float open_phase;
	
	public PuzzleGate parent_gate;
	
	public GameObject shadow;
	public Transform shadowT;
	public List<Transform> battery_places = new List<Transform>();
	public List<PuzzleGate> child_gates = new List<PuzzleGate>();
	
	public List<GameObject> gobjs = new List<GameObject>();
	
	void Start () {
		
		GameController.GAME.level.GATES.Add(this);
		
		gobjs.RemoveAll(obj => obj == null);
		
		foreach(PuzzleGate CG in child_gates) {CG.parent_gate = this;}
		
		check_gate(true);
		
	}
	void update_MR() {
		MR.material.SetTextureOffset("_MainTex", new Vector2(0.75f, Mathf.Lerp(0.75f, 0.9375f, open_phase))); //0.75 // 0.9375
		
		shadowT.localPosition = Vector3.Lerp(new Vector3(0,0,0), new Vector3(0.36f,0,-0.39f),open_phase);
		
		if(open_phase > 0.9f) {shadow.active = false;} else {shadow.active = true;}
		
		if(!parent_gate) { foreach(PuzzleGate CG in child_gates) { CG.open_phase = open_phase; CG.update_MR(); }}
	}
	
	public void check_gate(bool immediately) {
		if(!parent_gate) {
			
			bool skip = false;
			
			opened = true;
			
			// If get_obj finds an object at the gate's cell or a child's cell, the checks are
			// skipped and opened stays true, so an occupied gate does not close. With no battery
			// places and no gobjs left, the gate opens.
			if(GameController.GAME.get_obj(transform.position, OBJ))			{skip=true;}
			if(!skip) {foreach(PuzzleGate CG in child_gates) {if(GameController.GAME.get_obj(CG.transform.position, CG.OBJ))				{skip=true;break;}}}
			
			if(!skip) {foreach(Transform BP in battery_places) {LevelObject b = GameController.GAME.get_obj(BP.position, null); if(!b || (b && b.name != "battery")) {opened=false;break;}}}
				
			if(!skip) {gobjs.RemoveAll(obj => obj == null); if(gobjs.Count > 0) {opened = false;}}

		}
		
		OBJ.hide_from_get_obj			= opened;
		
		if(!parent_gate) { foreach(PuzzleGate CG in child_gates) {CG.opened = opened; CG.OBJ.hide_from_get_obj = OBJ.hide_from_get_obj;} }
		
		// immediately snaps the phase to its end value, as Start does, instead of animating.
		if(immediately) {if(opened) {open_phase = 1;} else {open_phase = 0;} update_MR();}
	}
	
	// Update is called once per frame
	void Update () {
		if(!parent_gate) {
			if(opened & open_phase < 1f)	{
				// The sound plays only when motion starts from fully closed or fully open; at 5
				// per second a full swing takes 0.2 seconds.
				if(open_phase == 0) {GameController.GAME.play_sound("gate_open",false,true);}
				
				open_phase = Mathf.Clamp01(open_phase + Time.deltaTime*5); update_MR();
			}
			
			if(!opened & open_phase > 0f)	{
				if(open_phase == 1) {GameController.GAME.play_sound("gate_close",false,true);}
				
				open_phase = Mathf.Clamp01(open_phase - Time.deltaTime*5); update_MR();
			}
		}
		
	}
	
	void OnDestroy() {GameController.GAME.level.GATES.Remove(this);}
}
