/*
 * Ripples each child's local z by up to 0.01 around -1, based on the object's world z and the
 * child's x; there is no time term.
 */
using UnityEngine;

public class jelly_wave : MonoBehaviour {
	public Transform[] waveChildren;
	
	void Start () {
		
	}
	
	void Update () {
		
		foreach(Transform CH in waveChildren) {
			CH.localPosition = new Vector3 (CH.localPosition.x,
				                                      0,
				                                     -1f+Mathf.Sin(((transform.position.z)*(0.5f)+CH.localPosition.x)*13.0f)*0.01f);
		}
	}
}
