/*
 * Shows an indicator ring on this object when the game controller asks, but only while the object
 * is on screen. checkVisibility subscribes indicateMe to showEnte when the hOff point falls inside
 * the camera viewport, and otherwise unsubscribes and removes the ring; it runs on enable, on
 * visibilityCheck events and from forceStatus. The ring is a copy of gC.gControl.ring parented
 * here and destroyed on hide, disable or destroyMe.
 */
using UnityEngine;

public class persistentMe : MonoBehaviour
{
    public int persistentOrderOff = 2;
    public Vector3 hOff;
    public string renderLayerName;
    public bool overrideVisibility;

    /// <summary>
    /// Full viewport, 0 to 1 on both axes; only x and y of the viewport point are tested.
    /// </summary>
    Rect viewPort = new Rect(0f, 0f, 1f, 1f);   
    ParticleSystem indiMe;      
    Vector3 vision;

    void Start()
    {
        gC.gControl.visibilityCheck += checkVisibility;      
        gC.gControl.AbbandonaScena += OnLeaveScene;
    }  
    
    void OnEnable()
    {          
       checkVisibility(null, null);
    } 

    void OnDisable()
    {
        if(gC.gControl!=null)
        {
            gC.gControl.showEnte -= indicateMe;  
        }     
        if(indiMe != null)
        {
            Destroy(indiMe.gameObject);
        }
    } 

    /// <summary>
    /// False when overridden, inactive, or a close-up is open and this object is not on "CLOSEUP";
    /// otherwise the offset point, scaled by scene and close-up scale, must land in the viewport.
    /// </summary>
    bool TransformIsVisible()
    {
        if(overrideVisibility) return false;
        if(!gameObject.activeInHierarchy) return false;
        if(gC.gControl.clupApertoGlobal && renderLayerName!="CLOSEUP") return false;

        vision = sC.cameraMain.WorldToViewportPoint(transform.position + (hOff * sC.currentSceneScaleFactor * sC.clupScale));        

        if(viewPort.Contains(vision))
        {
            return true;
        }
        else
        {
            return false;
        }
    }  

    public void forceStatus(bool newStatus)
    {
        overrideVisibility = newStatus;
        checkVisibility(null, null);
    }
    
    public void checkVisibility(object source, UDEAEvent e)
    {
        if(TransformIsVisible())
        { 
            // Removing before adding keeps at most one subscription however often this runs.
            gC.gControl.showEnte -= indicateMe;          
            gC.gControl.showEnte += indicateMe;
        }
        else
        {            
             gC.gControl.showEnte -= indicateMe;          
            if(indiMe!=null)
            {
                Destroy(indiMe.gameObject);
            }
        }        
    }    

    void indicateMeDelayed()
    {      
            indicateMe(true, null);
    }

    public void indicateMe(object source, UDEAEvent e)
    {      
        // source carries a bool: true creates the ring, false destroys it.
        bool accendi = (bool)source;
        if(accendi)
        {                                   
            indiMe = Instantiate(gC.gControl.ring) as ParticleSystem;                        
            indiMe.transform.parent = transform;     
            indiMe.transform.localPosition = hOff;                        
            indiMe.renderer.sortingLayerName = renderLayerName;                         
            indiMe.renderer.sortingOrder =  persistentOrderOff;
            indiMe.Play();
            // Lets a ring script such as ringAutoDesctruct start its timer; without a receiver
            // nothing happens.
            indiMe.transform.SendMessage("conta",SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            if(indiMe!=null)
            {
                Destroy(indiMe.gameObject);
            }
        }
    }

    public void destroyMe()
    {
         if(indiMe!=null)
            {
                Destroy(indiMe.gameObject);
            }
    }

    public void OnLeaveScene(object source, UDEAEvent e)
    {
        gC.gControl.AbbandonaScena -= OnLeaveScene;          
        gC.gControl.showEnte -= indicateMe; 
        gC.gControl.visibilityCheck -= checkVisibility;       
    }
}
