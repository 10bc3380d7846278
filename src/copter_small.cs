using UnityEngine;

public class copter_small : MonoBehaviour {
	public Transform copter_root;
	Vector3 local_start;
	/////
	// Use this for initialization
	void Start () {
		
		local_start = copter_root.localPosition;
		
	}
	/////
	// Update is called once per frame
	void Update () {
		
		// Swings back and forth 5 units along local z around the start position, period about 3.14
		// seconds.
		copter_root.localPosition = local_start + new Vector3(0,0,5) * Mathf.Sin(Time.time*2);
	}
	/////
}
