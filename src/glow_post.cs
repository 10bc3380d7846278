/*
 * Fades the post glow from opaque to clear over one second after the object is enabled, then
 * deactivates it; the fade pauses while EV_open_daily heads the event queue.
 */
using UnityEngine;

public class glow_post : MonoBehaviour
{
	float phase;
	
	void OnEnable() {phase = 1f; GameController.Interface.post.glow.color = new Color(1,1,1,Mathf.Clamp01(phase));}
		
	// Update is called once per frame
	void Update () {
		
		bool exit = false;
		
		if(GameController.Events.EventQueue.Count > 0 && GameController.Events.EventQueue[0].name == "EV_open_daily") {exit = true;}
		
		if(!exit) {
			phase -= Time.deltaTime;
			if(phase < 0) {phase = 0; gameObject.active = false;}
			GameController.Interface.post.glow.color = new Color(1,1,1,Mathf.Clamp01(phase));
		}
		
	}
	
	
}
