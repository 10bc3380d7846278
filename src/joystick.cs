/*
 * Turns a drag on the on-screen stick, arrow or WASD keys, or a DPadInput into a cardinal
 * direction in arrow, a one-frame press pulse and hold timers. stick_offset is the drag origin and
 * trails the stick, so a reversal needs only a short drag.
 */
using UnityEngine;

public class joystick : MonoBehaviour {

    public Transform	temp_helper;
	public Transform	stick;
	public DPadInput	Dpad;
	
	[Header("output")]
	public Vector3		arrow;
	
	internal bool old_press;
	public bool press;
	public int press_real;
	
	public float hold;
	public float hold2;
	
	public float arrow_trashold = 20f;
	Vector3 stick_offset;
	
	// Use this for initialization
	void Start () {
	}
	
	public void _press_real() {
		// Counted down once per Update, so it stays positive until the second Update after the
		// call.
		press_real = 2;
	}
	
	// Update is called once per frame
	void Update () {
		
		temp_helper.localPosition = stick_offset;
		
		press = false;
		
		if(press_real > 0) {press_real--;}
		
		bool press2 = false;
		
		if(!Input.GetMouseButton(0)) {old_press = false;}
		// hold sits at -0.25 while the button is up or after a drag has fired, and otherwise
		// counts held time up to 10.
		if(!Input.GetMouseButton(0) || old_press) {hold = -0.25f;}
		if(Input.GetMouseButton(0) && !old_press) {hold += Time.deltaTime; if(hold>10) {hold = 10;}}
		
		
		if((stick.localPosition-stick_offset).magnitude > arrow_trashold && Input.GetMouseButton(0)) {
			
			press2 = true;
			
			hold2 = Mathf.Clamp01(hold2+Time.deltaTime);
			
			if(!old_press) {press = true; old_press = true;}
			
			Vector3 DIRECT = new Vector3(stick.localPosition.x-stick_offset.x,0,stick.localPosition.y-stick_offset.y).normalized;
			// x is tested first, so a diagonal snaps to x only when |x| > 0.7: normalized (0.6, 0,
			// -0.8) gives (0, 0, -1). Stick y maps to world z.
			if(DIRECT.x>0.7f) {arrow=new Vector3(1,0,0);}else if(DIRECT.x<-0.7f) {arrow=new Vector3(-1,0,0);} else if(DIRECT.z>0.7f) {arrow=new Vector3(0,0,1);} else {arrow=new Vector3(0,0,-1);}
		}

		if(Input.GetKeyDown(KeyCode.UpArrow)  || Input.GetKeyDown(KeyCode.W) || Dpad.Yaxe_down > 0) {press = true;}
		if(Input.GetKeyDown(KeyCode.DownArrow)|| Input.GetKeyDown(KeyCode.S) || Dpad.Yaxe_down < 0){press = true;}
		if(Input.GetKeyDown(KeyCode.LeftArrow)|| Input.GetKeyDown(KeyCode.A) || Dpad.Xaxe_down < 0){press = true;}
		if(Input.GetKeyDown(KeyCode.RightArrow)||Input.GetKeyDown(KeyCode.D) || Dpad.Xaxe_down > 0){press = true;}
		
		// Held keys are applied in order, so with Up and Right both down the later Right wins.
		if(Input.GetKey(KeyCode.UpArrow)    || Input.GetKey(KeyCode.W) || Dpad.YAxis > 0) 
			{arrow=new Vector3(0,0,1); hold2 = Mathf.Clamp01(hold2+Time.deltaTime); press2 = true;}
		if(Input.GetKey(KeyCode.DownArrow)  || Input.GetKey(KeyCode.S) || Dpad.YAxis < 0)
			{arrow=new Vector3(0,0,-1); hold2 = Mathf.Clamp01(hold2+Time.deltaTime); press2 = true;}
		
		if(Input.GetKey(KeyCode.LeftArrow)  || Input.GetKey(KeyCode.A) || Dpad.XAxis < 0)
		{arrow=new Vector3(-1,0,0); hold2 = Mathf.Clamp01(hold2+Time.deltaTime); press2 = true;}
		if(Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D) || Dpad.XAxis > 0)
			{arrow=new Vector3(1,0,0); hold2 = Mathf.Clamp01(hold2+Time.deltaTime); press2 = true;}

        float distt = arrow_trashold*2;
		// Keeps the origin within twice the threshold of the stick on each axis, which is 40 at
		// the default threshold.
		stick_offset = new Vector3
				(Mathf.Clamp(stick_offset.x,stick.localPosition.x-distt,stick.localPosition.x+distt),
				 Mathf.Clamp(stick_offset.y,stick.localPosition.y-distt,stick.localPosition.y+distt),
				 Mathf.Clamp(stick_offset.z,stick.localPosition.z-distt,stick.localPosition.z+distt));
	
		// The origin drifts toward the stick on the axis across the current direction.
		if(arrow.z != 0) {stick_offset = Vector3.Lerp(stick_offset, new Vector3(stick.localPosition.x, stick_offset.y, stick_offset.z), Time.deltaTime*5);}
		if(arrow.x != 0) {stick_offset = Vector3.Lerp(stick_offset, new Vector3(stick_offset.x, stick.localPosition.y, stick.localPosition.z), Time.deltaTime*5);}
		
		if(!press2)
		{
			hold2 = 0; arrow = new Vector3(0,0,0);
			
			if (!Input.GetMouseButton(0)) {stick_offset = new Vector3(0,0,0);}
		}
		
        // Recentres the stick only when the drag is released or already fired, nothing was pressed
        // this frame and no direction is held.
        if(hold < -0.24999f && !press && hold2 < 0.001f)    stick.localPosition = new Vector3(0, 0, 0);
	}
}
