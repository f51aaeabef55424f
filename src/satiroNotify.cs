/*
 * From the first disable on, each re-enable reports this element's id to padre as the start
 * position.
 */
using UnityEngine;

public class satiroNotify : MonoBehaviour
{
	public satiroPushme padre;
	public ente me;
	
	private bool nomore=true;
	
	void OnEnable(){
		if(nomore){return;}
		padre.assegnaOrgPos(me.id);
	}
	
	void OnDisable(){
		nomore=false;
	}
}
