using UnityEngine;

public class auto_transform : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	float az=0;
	public float az_speed=360;
	// Update is called once per frame
	void Update () {
		// az_speed is in degrees per second around Z. The single wrap step keeps az in range as
		// long as a frame adds less than 360.
		az+=Time.deltaTime*az_speed;
		if(az>360)az-=360;
		if(az<0)az+=360;
		transform.localEulerAngles=new Vector3(0,0,az);
	}
}
