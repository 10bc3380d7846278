/*
 * A covering mesh that fades out and destroys itself once it has no targets, a target is
 * destroyed, or a target is an opened PuzzleGate. Hiding spreads to attached hiders unless
 * ignore_attach is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class hider : MonoBehaviour {
	public List<GameObject> targets = new List<GameObject>();
	public List<hider> attached = new List<hider>();
	public GameObject root;
	public GameObject MESHS;
	
	public bool ignore_attach;
	public bool hide;
	float hide_phase = 0.5f;
	int set_alpha = 2;
	
	// Use this for initialization
	void Start () {
		targets.RemoveAll(obj => obj == null);
		root.active = false;
		if(targets.Count > 0 && !GameController.GAME.level.HIDERS.Contains(this))  {GameController.GAME.level.HIDERS.Add(this);}
	}
	
	public void hide_true() {
		hide = true;
		if(!ignore_attach) {
			// hide is set before recursing and only hiders not yet hiding are visited, so
			// attachment cycles end.
			foreach(hider H in attached) {if(!H.hide) {H.hide_true();}}
		}
	}
	
	public void check_targets() {
		if(!hide) {
			
			if(targets.Count == 0)	{hide_true(); return;} 
			  else { 
				foreach(GameObject T in targets) {
					if(!T) {hide_true(); return;} 
					PuzzleGate g = T.GetComponent<PuzzleGate>(); 
					if(g && g.opened) {hide_true(); return;} 
				} 
			  }
		}
	}

	// Update is called once per frame
	void Update () {
		
		if(hide) {
		         Color c = MESHS.GetComponent<MeshRenderer>().material.GetColor("_TintColor");
				 // Alpha is twice hide_phase, so it falls from 1 to 0 within 0.1 seconds at 5 per
				 // second.
				 MESHS.GetComponent<MeshRenderer>().material.SetColor("_TintColor", new Color(c.r,c.g,c.b,hide_phase*2f));
				 
				 hide_phase -= Time.deltaTime*5;
				 if(hide_phase < 0) {Destroy(gameObject);}
		         
		} else if (set_alpha > 0) {
			            set_alpha--;
			            // A hider that is not hiding is set to full alpha on its second Update.
			            if(set_alpha == 0) {
							 Color c = MESHS.GetComponent<MeshRenderer>().material.GetColor("_TintColor");
							 MESHS.GetComponent<MeshRenderer>().material.SetColor("_TintColor", new Color(c.r,c.g,c.b,1));
						}
		                  } 
	}
	
	void OnDestroy() {GameController.GAME.level.HIDERS.Remove(this);}
}
