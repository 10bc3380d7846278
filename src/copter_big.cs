/*
 * Simulates a rope trailing from a copter as a chain of nodes on the x/z plane. reset lays the
 * nodes out behind the first one in a zigzag and restores full speed. Update lets node 0 follow
 * its transform. Each later node drifts toward -z, is pulled back to a fixed 0.7 from the node
 * before it, and gets a child segment stretched between the two.
 */
using UnityEngine;
using System.Collections.Generic;

public class copter_big : MonoBehaviour {
	public GameObject rope_root;
	[System.Serializable]
	public class RopeNode{
		public Transform node;
		public Vector2 FlatPosition = new Vector2();
		}
	public List <RopeNode> rope = new List <RopeNode>();
	float speed;
	/////
	public void reset(){
		float C = 0.25f;
		speed = 15;
		for(int i = 0; i < rope.Count; i ++){
			
			// C flips after every node, so node 1 sits at (-0.25,-0.1) from node 0 and node 2 at
			// (+0.25,-0.2).
			if(i > 0){rope[i].node.position = rope[0].node.position + new Vector3(C,0,- i * 0.1f);}
			
			if(C > 0){C = - 0.25f;}else{C = 0.25f;}
			
			rope[i].FlatPosition = new Vector2(rope[i].node.position.x,rope[i].node.position.z);
			}
		}
	/////
	// Update is called once per frame
	void Update () {
		
		// Speed falls 5 per second from 15 and stays at 5 once it gets there.
		speed = Mathf.Clamp(speed - Time.deltaTime * 5,5,15);
		
		for(int i = 0; i < rope.Count;i ++){

			if(i == 0){
				rope[i].FlatPosition = new Vector2(rope[i].node.position.x,rope[i].node.position.z);
				}else{

			float M = 0.7f;		
			
			// Nodes run in index order, so each one follows its predecessor's already-updated
			// position.
			rope[i].FlatPosition -= new Vector2(0,speed) * Time.deltaTime;
			
			Vector2 dir = (rope[i - 1].FlatPosition - rope[i].FlatPosition).normalized;
			
			rope[i].FlatPosition = rope[i - 1].FlatPosition - dir * M;
			rope[i].node.position = new Vector3(rope[i].FlatPosition.x,2.5f,rope[i].FlatPosition.y);
			
			// The yaw faces the predecessor, e.g. a predecessor straight toward +z gives atan2(0,
			// negative) = 180°.
			float a = Mathf.Atan2(rope[i - 1].FlatPosition.x - rope[i].FlatPosition.x, rope[i].FlatPosition.y - rope[i - 1].FlatPosition.y) * Mathf.Rad2Deg;
			rope[i].node.eulerAngles = new Vector3(90,0,a);
			
			// The vector is halved as a whole, so this midpoint sits at height 2.475. The
			// segment's length is twice the gap, so 1.4 for a 0.7 gap.
			rope[i].node.GetChild(0).position = new Vector3(rope[i].FlatPosition.x + rope[i - 1].FlatPosition.x,4.95f,rope[i].FlatPosition.y + rope[i - 1].FlatPosition.y)*0.5f; 
			rope[i].node.GetChild(0).localScale = new Vector3(0.6f,(rope[i].FlatPosition-rope[i-1].FlatPosition).magnitude*2,0);
			
					}//not 0
			}

		}
}
