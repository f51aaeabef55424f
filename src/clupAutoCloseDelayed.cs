/*
 * Closes the last selected close-up ritardo seconds after popUpIn, unless popUpOut cancels the
 * pending close first.
 */
using UnityEngine;

public class clupAutoCloseDelayed : MonoBehaviour {

        public float ritardo = 1f;

        // Schedules the close; sent when the close-up opens.
        public void popUpIn() {
            Invoke("esegui",ritardo);		
        }

        public void popUpOut() {

            CancelInvoke();
        }

        void esegui() {
            if ( sC.lastSelection != null && sC.lastSelection is ente  ) {
                (sC.lastSelection as ente).externalCloseLastCloseUp(0f);
            }

            // Clears every pending invoke on this component, not only this one.
            CancelInvoke();
        }
}
