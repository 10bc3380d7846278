/*
 * Spins the object about z every 0.1 seconds by 90 or 180 degrees, wrapped to 0–360.
 */
using UnityEngine;

public class energy_block : MonoBehaviour {

	float ang = 0;
	float phase;

	void Start () {
	}

	void Update () {

		phase-=Time.deltaTime;
		
		if (phase < 0) { 
			phase = 0.1f;
			ang += Random.Range(1,3)*90;

			ang = Mathf.Repeat(ang, 360);

			transform.localEulerAngles = new Vector3(0, 0, ang);
		}


	}
}
