/*
 * Holds an ordered list of waypoints with one shared cursor, curNode. calcNode steps the cursor
 * and clamps it to the ends (with 5 points, curNode 4 plus 1 stays 4). moreNode tells whether a
 * step in a direction remains, and findNearestNode moves the cursor to the closest point.
 */
using UnityEngine;
using System.Collections.Generic;

public class wpoint : MonoBehaviour {
	
	public List<Transform> wp;
	public bool drawLine = true;
	public bool drawIcon = true;
	[HideInInspector]public int curNode = -1;
	
	public int calcNode(int dir){
		curNode += dir;
		curNode = Mathf.Clamp(curNode, 0, ((wp.Count)-1));
		return curNode;
	}
	
	public bool moreNode(int dir){
		if(dir > 0 && curNode < (wp.Count - 1)){
			return true;
		} else if(dir < 0 && curNode > 0){
			return true;
		} else {
			return false;
		}
	}
	
	public Transform findNearestNode(Vector3 pos){
		float mindist = Mathf.Infinity;
		float tempdist = 0;
		for(int i = 0; i < wp.Count; i++){
			tempdist = Vector3.Distance(pos, wp[i].position);
			// The <= comparison means a tie goes to the later index.
			if(tempdist <= mindist){
				curNode = i;
				mindist = tempdist;
			}
		}
		return wp[curNode];
	}
}
