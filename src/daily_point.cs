/*
 * Keeps its transform in the level's DAILY_CP list from Start until it is destroyed.
 */
using UnityEngine;

public class daily_point : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
		GameController.GAME.level.DAILY_CP.Add(transform);
	
	}
	/////
	void OnDestroy () {
	
		GameController.GAME.level.DAILY_CP.Remove(transform);
	
	}
	/////
}
