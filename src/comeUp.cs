/*
 * Logs a fixed Italian message for each 2D trigger and collision enter, stay and exit on this
 * object; the stay messages repeat every physics step while contact lasts.
 */
using UnityEngine;
using System.Collections.Generic;using slCommon;

public class comeUp : MonoBehaviour {
	
	void OnTriggerExit2D(Collider2D other){
		print("è uscito qualcosa");
	}
	
	void OnTriggerEnter2D(Collider2D other){
		print("è entrato qualcosa");
	}
	
	void OnTriggerStay2D(Collider2D other){
		print("è dentro qualcosa");
	}
	
	void OnCollisionEnter2D(Collision2D coll){
		print("è entrato collisione qualcosa");
	}
	
	void OnCollisionExit2D(Collision2D coll){
		print("è uscito collisione qualcosa");
	}
	
	void OnCollisionStay2D(Collision2D coll){
		print("è dentro collisione qualcosa");
	}

}
