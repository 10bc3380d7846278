using UnityEngine;

public class wait_purchaise : MonoBehaviour {
	internal float timer;
	
	// Update is called once per frame
	void  Update (){
		// Counts down in scaled frame time; the overlay deactivates itself once timer drops below
		// zero.
		timer-=Time.deltaTime;
		if(timer < 0)
		this.gameObject.active = false;
	}
}
