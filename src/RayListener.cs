/*
 * Turns per-frame OnRay calls into OnRayEnter and OnRayExit messages, sent only when the state
 * changes.
 */
using UnityEngine;
public class RayListener : MonoBehaviour
{
	private bool _received;
	private bool received = false;
	private RayInfo _ray;
	
	void OnRay(RayInfo ray)
	{
			_ray = ray; 
			received = true;
	}
	
	void LateUpdate()
	{
		// received is cleared at the end of every LateUpdate, so one frame without OnRay reports
		// an exit.
		if (_received != received){
			SendMessage(received ? "OnRayEnter" : "OnRayExit", _ray, SendMessageOptions.DontRequireReceiver);
		}		

		_received = received;
		received = false;
	}
}
