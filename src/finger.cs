using UnityEngine;

public class finger : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		float FRQ = 5.5f;
		// The sine swings between -15 and 15; the positive half lowers the finger, the negative
		// half squashes it.
		float phase = Mathf.Sin(Time.time*FRQ)*15;
		gameObject.transform.localPosition = new Vector3(0, -Mathf.Clamp((phase),0,100),0);
		
		float phase2 = Mathf.Clamp(phase,-100,0);
		// At the bottom of the swing phase2 is -15, giving a scale of 1.1875 by 0.8125.
		gameObject.transform.localScale = new Vector3(1-phase2*0.0125f,1+phase2*0.0125f ,1);
		
	}
}
