/*
 * Quits the application when a tap's topmost sprite is this object. Of all hits, the one with the
 * highest sortingOrder wins, ties go to the earliest, and instance IDs make sure only the instance
 * actually hit acts.
 */
using UnityEngine;

public class surveyButton : MonoBehaviour {
	
	private int myinst;
	private RaycastHit2D hitter;
	private RaycastHit2D [] hit;
	private surveyButton hitMe;
	
	void Start () {
		myinst = transform.GetInstanceID();
		sC.cameraMain.GetComponent<TapRecognizer>().OnGesture += OnTap;
	}
	
	public void OnTap (TapGesture gesture) 
	{
		hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.Position),Vector2.zero);
		if(hit.Length == 0) return;
		hitter = hit[0];
		foreach (RaycastHit2D hitINFO in hit)
		{
			if (hitINFO.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder)
			{
				hitter = hitINFO;
			}
		}
		hitMe = hitter.transform.GetComponent<surveyButton>();
		if (hitMe is surveyButton)
		{
			if (hitMe.transform.GetInstanceID() == myinst)
			{
				gC.gControl.buttonSound.slPlay(0.9f, 1.1f);
				Application.Quit();
			}
		}
	}
}
