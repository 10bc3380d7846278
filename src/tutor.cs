/*
 * Drives on-screen tutorial hands, one instance per kind. The item kind sits on a target transform
 * and fades in only while the game_level interface group is shown, hiding itself once the target's
 * sprite renderer is enabled. The attack kind points at the first visible point of the hero's
 * first-item aim while no event is queued. The move kind loops a swipe gesture across a circle,
 * turning it 90 degrees after each loop.
 */
using UnityEngine;
using UnityEngine.UI;

public class tutor : MonoBehaviour {
	public enum _typ {move, attack, item};
	public _typ Kind;
	
	public Transform root;
	public Transform hend;
	public Image hendIM;
	public Image focusIM;
	public ParticleSystem Sparks;
	
	/// <summary>
	/// Direction of the move swipe in degrees; the hand travels from this angle's point on the
	/// circle to the opposite point.
	/// </summary>
	public float Angle;
	/// <summary>
	/// Move animation clock, advancing 2 units per second: below 0 the hand presses in, 0 to 1 it
	/// swipes, above 1 it lifts and then waits.
	/// </summary>
	public float phase;

	public Transform target_gren;
	public Transform target_jet;
	public Transform target;
	
	void Start () {
		hendIM.color = new Color(1,1,1,0);
		if (focusIM) focusIM.color = new Color(1,1,1,0);
		if (Kind == _typ.move) {
			// Starting at -0.75 gives a short fade-in before the first swipe.
			phase = -0.75f;
			Sparks.enableEmission = false;
		}
	}
	void OnEnable() {
		// Reset again on enable, since the tutorial object is turned off and on by triggers.
		hendIM.color = new Color(1,1,1,0);
		if (focusIM) focusIM.color = new Color(1,1,1,0);
		if (Kind == _typ.move) {
			phase = -0.75f;
			Sparks.enableEmission = false;
		}
	}
	
	void Update () {
		if (Kind == _typ.item) {
			if (GameController.Interface.cur_group != "game_level") {
				hendIM.color = new Color(1,1,1,0);
				focusIM.color = new Color(1,1,1,0);
			} else {
				hendIM.color = new Color(1,1,1, Mathf.Clamp01(hendIM.color.a + Time.deltaTime*10));
				focusIM.color = new Color(1,1,1, hendIM.color.a * 0.4f);
				transform.position = target.position;
			}
			
			// The item tutorial ends itself once the target's sprite is showing.
			if (target.GetComponent<SpriteRenderer>().enabled) gameObject.active = false;
		}
		
		if (Kind == _typ.attack) {
			if (GameController.GAME.level.heroS  && 
			GameController.GAME.level.heroS.items[0].AIM  && 
			GameController.GAME.level.heroS.items[0].AIM.gameObject.active  &&
			GameController.Events.EventQueue.Count == 0
			) {
			
				foreach(Aim._chain CH in GameController.GAME.level.heroS.items[0].AIM.chain)
					foreach(Aim._chain_part CP in CH.Parts)
						if (CP.PointObject.active) {
							// Only points whose tint alpha is above 0.5 count as visible; the
							// first one found gets the hand.
							if (CP.PointRenderer.material.GetColor("_TintColor").a > 0.5f) {
								hendIM.color = new Color(1,1,1, Mathf.Clamp01(hendIM.color.a + Time.deltaTime*10));
								// The point is offset 0.15 to the right in world space, then
								// mapped through the screen into the tutor_attak rectangle.
								Vector2 screen = RectTransformUtility.WorldToScreenPoint(Camera.main, CP.PointTransform.position + new Vector3(0.15f,0,0));
									Vector3 outPos; 
									if (RectTransformUtility.ScreenPointToWorldPointInRectangle(
										GameController.Interface.tutor_attak.GetComponent<RectTransform>(), screen, Camera.main, out outPos
									)) {
										root.position = outPos;
									}
								// Returning keeps the hand visible; when no point qualifies the
								// hand stays where it was and its alpha is not lowered.
								return;
							}
						}
				
			} else {
				hendIM.color = new Color(1,1,1, Mathf.Clamp01(hendIM.color.a - Time.deltaTime*10));
			}
		}
		
		if (Kind == _typ.move) {
		
		
			
			phase += Time.deltaTime * 2f;
			// Before the swipe the hand sits lower by phase * 50, for example 12.5 units at phase
			// -0.25, rising to 0 at phase 0.
			if (phase < 0) hend.localPosition = new Vector3(0, phase * 50f, 0);
			if (phase > 1) hend.localPosition = new Vector3(0, (1 - phase) * 50f, 0);
			
			float r = 80;
			// With radius 80 and Angle 0 the root moves from (0, 80) to (0, -80) as phase goes
			// from 0 to 1.
			root.localPosition = Vector3.Lerp(
				new Vector3(Mathf.Sin(Angle*Mathf.Deg2Rad), Mathf.Cos(Angle*Mathf.Deg2Rad), 0) * r,
				new Vector3(-Mathf.Sin(Angle*Mathf.Deg2Rad), -Mathf.Cos(Angle*Mathf.Deg2Rad), 0) * r
			, Mathf.Clamp01(phase));
			
			if (phase > 0 & phase < 1) {
				hend.localScale = Vector3.Lerp(hend.localScale,new Vector3(1.2f,0.8f,1f),Time.deltaTime*15);
				//enable_effects
				Sparks.enableEmission = true;
			} 
			else {
				hend.localScale = Vector3.Lerp(hend.localScale,new Vector3(1f,1f,1f),Time.deltaTime*15);
				//disable_effects
				Sparks.enableEmission = false;
			}
			
			if (phase > -0.25f & phase < 1) {
				hendIM.color = new Color(1,1,1, Mathf.Clamp01(hendIM.color.a + Time.deltaTime*10));
			} else {
				hendIM.color = new Color(1,1,1, Mathf.Clamp01(hendIM.color.a - Time.deltaTime*10));
			}
			
			// Outside the game_level group, or with the d-pad enabled, phase jumps to 1.5 so the
			// hand stays hidden.
			if (GameController.Interface.cur_group != "game_level" || GameController.Player.enable_dpad) {
				phase = 1.5f;
				hendIM.color = new Color(1,1,1,0);
				Sparks.enableEmission = false;
				Sparks.gameObject.active = false;
			} else {
				Sparks.gameObject.active = true;
			}
			
			// One loop runs from -0.25 to 1.75, two units or one second, then the swipe direction
			// turns by 90 degrees.
			if (phase > 1.75f ) {
				phase = -0.25f;
				Angle = Mathf.Repeat(Angle + 90, 360);
			}
			
			
		}
	}
}
