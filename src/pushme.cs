/*
 * Tap target for a minigame. Each tap is raycast in 2D, the hit collider with the highest sorting
 * order is taken, and if it carries a pushme with this id, this object flashes clickpic, plays
 * suono and passes its id to manager.addThis. Every pushme receives the same tap, so only those
 * with the matching id react. Taps are ignored while input is blocked, an overlay or GUI is open,
 * or manager.nomore is set.
 */
using UnityEngine;

public class pushme : MonoBehaviour
{
    public GameObject clickpic;
    public AudioSource suono;  
    public string id;
    public bastoneGame manager;
    string taggo;
    bool canClick;
    RaycastHit2D hitter;
    RaycastHit2D[] hit;
    pushme hitMe;

    void Start()
    {        
        clickpic.SetActive(false);        
        taggo = gameObject.tag;      
        canClick = true;
        sC.cameraMain.GetComponent<TapRecognizer>().OnGesture += OnTap;
        gC.gControl.AbbandonaScena += OnLeaveScene;
    }

    public void OnTap(TapGesture gesture)
    {
        if(sC.noInput || gC.overlayOps || gC.guiOps) return;

        if(!manager.nomore)
        {
            // canClick stays false for 0.1 s after a hit, so rapid taps count once.
            if(canClick)
            {
                //qui mi interessano anche i box collider 2d
                hit = Physics2D.RaycastAll(sC.cameraMain.ScreenToWorldPoint(gesture.Position), Vector2.zero);
                // A zero direction makes the raycast a point test at the tap's world position.
                if(hit.Length == 0) return;
                // Starts from the first hit and keeps any with a higher sortingOrder; on equal
                // orders the earlier hit wins.
                hitter = hit[0];
                //prendo lo sprite davanti grazie al sortorder
                foreach(RaycastHit2D h  in hit)
                {
                    if(h.collider.renderer.sortingOrder > hitter.collider.renderer.sortingOrder)
                    {
                        hitter = h;
                    }
                }
                hitMe = hitter.transform.GetComponent<pushme>();
                if(hitMe is pushme)
                {
                    if(hitMe.id == id)
                    {                      
                        canClick = false;
                        clickpic.SetActive(true);                                               
                        manager.addThis(id);                                              
                        suono.slPlay( );
                        Invoke("clickPickOff",0.1f);             
                    }                   
                }
            }
        }
    }

    void clickPickOff()
    {
        clickpic.SetActive(false);  
        canClick = true; 
    }

    public void OnLeaveScene(object source, UDEAEvent e)
    {
        sC.cameraMain.GetComponent<TapRecognizer>().OnGesture -= OnTap;
        gC.gControl.AbbandonaScena -= OnLeaveScene;
    }
}
