/*
 * Sends Unity Analytics custom events for level finishes and deaths, character unlocks and
 * purchases, rewarded ads, and screen orientation. The level or item name is appended to each
 * event name.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;
public class analytic : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	/// <summary>
	/// For a level named 3 the event is fin_3, carrying the level's coin and victim totals and how
	/// many of each were saved.
	/// </summary>
	public void fin_level(string lvl_name,int total_lvl_coins,int saved_lvl_coins,int total_lvl_victims,int saved_lvl_victims){
		string event_name="fin_"+lvl_name;
		var eventParams = new Dictionary<string, object>() {
			{"total_lvl_coins",total_lvl_coins},
			{"saved_lvl_coins",saved_lvl_coins},
			{"total_lvl_victims",total_lvl_victims}, 
			{"saved_lvl_victims",saved_lvl_victims}
		};
		Analytics.CustomEvent(event_name,eventParams);
	}
	public void dead_on_level(string lvl_name,Vector3 POS){
		string event_name="fail_"+lvl_name;
		var eventParams = new Dictionary<string, object>() {
			{"position",POS},
		};
		Analytics.CustomEvent(event_name,eventParams);
	}
	public void unlock_character(string char_name){
		string event_name="unlock_character_"+char_name;
		Analytics.CustomEvent(event_name);
	}
	public void purchase_character(string char_name){
		string event_name="purchase_character"+char_name;
		Analytics.CustomEvent(event_name);
	}
	public void ad_rewarded(string name){
		string event_name="ad_rewarded_"+name;
		Analytics.CustomEvent(event_name);	
	}
	public void report_screen_orintation(){
		// Only an aspect above 1 counts as horizontal; exactly 1 is reported as vertical.
		if(GameController.FpsSettings.aspect>1.0f){
			Analytics.CustomEvent("screen_horizontal");
		}else{
			Analytics.CustomEvent("screen_vertical");
		}
	}
}
