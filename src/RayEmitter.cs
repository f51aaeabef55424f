/*
 * Once canStart runs, emits a ray forward from this object every frame, with range scaled by how
 * far sC.currentSceneScaleFactor has moved since popUpIn. canStop ends emission and sends
 * OnRayStopSent to this object's components.
 */
using UnityEngine;
public class RayEmitter : MonoBehaviour
{
    public float range = 10;
    public float intensity = 1;
    public Color colore = Color.white;
    public float startSceneScale;
    public float moltiplica;
	private bool canEmit;
	private void Awake(){
		canEmit = false;
	}
	private void Update() {
		if (!canEmit) {
			return;
		}
        // With the scale recorded in popUpIn, a doubled scale gives 2, so a range of 10 becomes
        // 20.
        moltiplica = (sC.currentSceneScaleFactor/startSceneScale);
        RayInfo.Emit(transform.position, transform.forward, moltiplica*range, moltiplica*range, intensity, colore, transform);
    }
    private void popUpIn(){
        startSceneScale = sC.currentSceneScaleFactor;
        canStart();
    }
    private void popUpOut(){
        canStop();
    }
    public void canStart(){
        canEmit = true;
    }
	public void canStop(){
	canEmit = false;
	// OnDisable routes through canStop too, so this message also fires on disable.
	SendMessage("OnRayStopSent", this, SendMessageOptions.DontRequireReceiver);
	}
	void OnDisable(){
         canStop();
    }
}
