/*
 * Turns a mouse or touch drag around an on-screen pad into integer axis values each frame, plus
 * "down" values that are non-zero only on the frame the direction changes. start_circle starts
 * tracking while the button is held, and LateUpdate calls control_circle_dpad every frame.
 * Releasing the button clears all axes. set_Xaxe and set_Yaxe write an axis and its down value
 * directly, but LateUpdate zeroes them again unless a drag is active.
 */
using UnityEngine;

public class DPadInput : MonoBehaviour {

	public int YAxis;
	public int XAxis;
	public int Yaxe_down;
	public int Xaxe_down;
	public Transform dpad_circle;
	public bool circle;
	public Transform dpad_light;
	public Vector3 old_dpad = new Vector3();
	/////
	public void start_circle(){
		if(Input.GetMouseButton(0)){
			circle = true;
			control_circle_dpad();
					}
		}
	/////
	public void end_circle(){
		circle = false;
			}
	/////
	public void set_Xaxe(int X){
		XAxis = X;
		Xaxe_down = X;
		}
	/////
	public void set_Yaxe(int Y){
		YAxis = Y;
		Yaxe_down = Y;
		}
	////
	void LateUpdate () {

		control_circle_dpad();
		}
	/////
	void Update () {
		

	}
	/////LateUpdate
	void control_circle_dpad(){
	dpad_light.gameObject.active = false;
	
	// A release after a drag ends the drag and clears every axis and the stored direction.
	if(circle && !Input.GetMouseButton(0)){
		YAxis = 0;
		XAxis = 0;
		Yaxe_down = 0;
		Xaxe_down = 0;
		old_dpad = new Vector3();
		circle = false;
				}
	
	if(circle && Input.GetMouseButton(0)){
	Vector3 d_pos = RectTransformUtility.WorldToScreenPoint(GameController.Cam,transform.position);
	Vector3 A = (Input.mousePosition - d_pos).normalized;

	// The normalized screen offset is mapped onto the x/z plane before get_arrow, and its x and z
	// are rounded into XAxis and YAxis.
	Vector3 dir = GameController.get_arrow(new Vector3(A.x,0,A.y));
	YAxis = Mathf.RoundToInt(dir.z);
	XAxis = Mathf.RoundToInt(dir.x);
	
	// Holding one direction gives a down value only once, e.g. dragging right gives Xaxe_down 1 on
	// the first frame and 0 after that.
	if(old_dpad != dir){
		Yaxe_down = YAxis;
		Xaxe_down = XAxis;
		print (dir);
						}else{
		Yaxe_down = 0;
		Xaxe_down = 0;
				}
	
	old_dpad = dir;
	
	dpad_light.gameObject.active = true;
		
		// These checks run in order, so when both components pass 0.5 the z rotation is the one
		// that sticks.
		if(dir.x > 0.5f){dpad_light.localEulerAngles = new Vector3(0,0,-90);}
		if(dir.x < -0.5f){dpad_light.localEulerAngles = new Vector3(0,0,90);}
		if(dir.z < -0.5f){dpad_light.localEulerAngles = new Vector3(0,0,180);}
		if(dir.z > 0.5f){dpad_light.localEulerAngles = new Vector3(0,0,0);}
		
				}else{
		YAxis = 0;
		XAxis = 0;
		Yaxe_down = 0;
		Xaxe_down = 0;
		old_dpad = new Vector3();
				}//if circle and Input
			}////
}
