/*
 * Keeps editor cursor and camera references plus placeable prefabs; find_object returns the first
 * non-null prefab with the given name, or null.
 */
using UnityEngine;

public class _editor : MonoBehaviour {
	public Transform cursor;
	public MeshRenderer cursorMR;
	public Transform CamRoot;
	public Camera cam;
	int cloned=0;
	public GameObject[] objects;
	[System.Serializable]
	public class _GOBJS{
		public string name;
		public GameObject[] objects;
	}
	public _GOBJS[] _gobjs;
	string select_group=string.Empty;

	public GameObject find_object(string name){
		foreach (GameObject GO in objects) {
			if(GO&&GO.name==name){
				return GO;
			}
		}
		return null;
	}
}
