/*
 * A title-screen button that reacts to taps when it is the topmost 2D hit by sortingOrder. On a
 * hit it plays the master's click sound, shows its first child as the pressed state, and locks
 * itself. After 0.1 s, clickOff hides the pressed state if autohide is set and unlocks unless
 * oneshot is set. The master can drive the pressed state and the lock through the public methods.
 */
using UnityEngine;

public class genericTitleButton : MonoBehaviour {

		public int id;
		public mainTitle master;
		public bool oneshot;
		public bool autohide=true;

		private RaycastHit2D hitter;
		private RaycastHit2D[] hits;
		private genericTitleButton hitMe;
		private int myinst;
		private Camera cameraMain;
		private bool nomore;
		private GameObject pressed;

		#region "unity callbacks"
		void Awake() 
		{
			// The transform's instance id is cached so a tap can be matched to this exact button.
			myinst=transform.GetInstanceID();
			cameraMain=Camera.main;
			nomore=false;
		}

		void Start()
		{
			cameraMain.GetComponent<TapRecognizer>().OnGesture+=OnTap;
			master.AbbandonaScena+=OnLeaveScene;

			// The first child must be the pressed-state visual, and it starts hidden.
			pressed=transform.GetChild(0).gameObject;
			pressed.SetActive(false);
		}
	
		#endregion

		void OnTap(TapGesture gesture)
		{
			// Taps are ignored while this button is locked or while the master sets noclick.
			if(nomore || master.noclick)return;
			
			hits=Physics2D.RaycastAll(cameraMain.ScreenToWorldPoint(gesture.Position),Vector2.zero);
			if(hits.Length>0)hitter=hits[0];
			else return;

			// The hit whose renderer has the highest sortingOrder wins. On a tie the earlier hit
			// stays.
			foreach(RaycastHit2D hit in hits)
			{
				if(hit.collider.renderer.sortingOrder>hitter.collider.renderer.sortingOrder)
					hitter=hit;
			}
			
			hitMe=hitter.transform.GetComponent<genericTitleButton>();	
			if(hitMe is genericTitleButton && hitMe.transform.GetInstanceID()==myinst)
			{
				nomore=true;
				master.playClick();
				pressed.SetActive(true);

				Invoke("clickOff",0.1f);
			}
		}

		void clickOff()
		{
		   CancelInvoke("clickOff");

			// With oneshot set, the button stays locked after one press until canClickAgain clears
			// nomore.
			if(autohide)
			pressed.SetActive(false);
			if(!oneshot)
			{
				nomore=false;
			}
		}

		public void showPressed()
		{
			pressed.SetActive(true);
		}

		public void hidePressed()
		{
			pressed.SetActive(false);
		}

		public void canClickAgain()
		{
			nomore=false;
		}

		void OnLeaveScene(object source,UDEAEvent e)
		{
			cameraMain.GetComponent<TapRecognizer>().OnGesture-=OnTap;
			master.AbbandonaScena-=OnLeaveScene;
		}
}
