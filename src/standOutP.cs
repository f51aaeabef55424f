/*
 * Drives a hint particle effect that either spins on a point, entity or slot, or flies from a
 * source to a target. Each showOut overload stores its endpoints in the from/to fields and
 * restarts the matching coroutine. The coroutine waits, plays the help sound and particles, and
 * each frame re-reads positions through GetFromTo, so the effect follows moving entities. It then
 * stops some child systems, holds or moves along the path, and destroys its own object two seconds
 * after stopping. While running it listens for scene changes and stops and clears the particles if
 * one happens.
 */
using UnityEngine;
using System.Collections;

public class standOutP : MonoBehaviour
{
	ParticleSystem me;
	ParticleSystem[] children;
	Transform trn;
	Transform trnTo;
	/// <summary>
	/// Nullable so "no fixed start point" is distinct from a point at the origin.
	/// </summary>
	Vector3? vFrom;
	ente eFrom = null;
	ente eTo = null;
	slot sFrom = null;
	slot sTo = null;

	public float speed = 1f;
	public float durata = 2f;
	public float duratab = 3f;

	float tempo;

	Vector3 from;
	Vector3 to;

	void Awake ()
	{
		me = GetComponent<ParticleSystem> ();
		// Every particle system in the hierarchy is put on the "LAST" sorting layer.
		me.renderer.sortingLayerName = "LAST";
		children = GetComponentsInChildren<ParticleSystem> ();
		foreach (ParticleSystem part in children) {
			part.renderer.sortingLayerName = "LAST";
		}
		trn = transform;
		trnTo = transform;
		ResetFromTo ();
	}

	/// <summary>
	/// Applies one sorting layer, sortingOrder 999 and one object layer to the root and every child
	/// system.
	/// </summary>
	void setRenderLayer (int sortingLayerID, int layer)
	{
		me.renderer.sortingLayerID = sortingLayerID;
		me.renderer.sortingOrder = 999;
		me.gameObject.layer = layer;
		foreach (ParticleSystem part in children) {
			part.renderer.sortingLayerID = sortingLayerID;
			part.renderer.sortingOrder = 999;
			part.gameObject.layer = layer;
		}
	}

	void setStartSize (float mult)
	{
		me.startSize *= mult;
		foreach (ParticleSystem part in children) {
			part.startSize *= mult;
		}
	}

	void ResetFromTo ()
	{
		vFrom = null;
		eFrom = null;
		eTo = null;
		sFrom = null;
		sTo = null;
	}

	/// <summary>
	/// Start priority is vFrom, then eFrom, then sFrom; target priority is eTo, then sTo. When no
	/// target is set, to keeps its last value.
	/// </summary>
	void GetFromTo (bool inscena = false)
	{
		if (eTo != null) {
			// An entity's position plus its height offset, scaled by the scene factors, is
			// projected through the first camera to screen space, then back to world space through
			// the second, so the effect lines up with it on the other camera.
			trnTo.position = Camera.allCameras [1].ScreenToWorldPoint (Camera.allCameras [0].WorldToScreenPoint (eTo.transform.position + eTo.hOff * sC.currentSceneScaleFactor * sC.clupScale));
			to = trnTo.position;
		} else if (sTo != null) {
			trnTo.position = sTo.transform.position;
			to = trnTo.position;
		}
		if (vFrom != null) {
			trn.position = (Vector3)vFrom;
			from = trn.position;
		} else if (eFrom != null) {
			if (!inscena)
				trn.position = Camera.allCameras [1].ScreenToWorldPoint (Camera.allCameras [0].WorldToScreenPoint (eFrom.transform.position + eFrom.hOff * sC.currentSceneScaleFactor * sC.clupScale));
			else
				trn.position = eFrom.transform.position + eFrom.hOff * sC.currentSceneScaleFactor * sC.clupScale;
			from = trn.position;
		} else if (sFrom != null) {
			trn.position = sFrom.transform.position;
			from = trn.position;
		}
	}

	public void showOut (Vector3 pos)
	{
		vFrom = pos;
		StopCoroutine ("doShowOut");
		StartCoroutine ("doShowOut");
	}

	public void showOut (ente e)
	{
		eFrom = e;
		StopCoroutine ("doShowOut");
		StartCoroutine ("doShowOut");
	}

	public void showOut (slot from, ente to)
	{
		sFrom = from;
		eTo = to;
		StopCoroutine ("doShowOutFromTo");
		StartCoroutine ("doShowOutFromTo");
	}

	public void showOut (slot from, slot to)
	{
		sFrom = from;
		sTo = to;
		StopCoroutine ("doShowOutFromTo");
		StartCoroutine ("doShowOutFromTo");
	}

	public void showOut (ente from, ente to)
	{
		eFrom = from;
		eTo = to;
		StopCoroutine ("doShowOutFromTo");
		StartCoroutine ("doShowOutFromTo");
	}



	public void showOutToCombiner (slot from)
	{
		sFrom = from;
		// Fixed target position; doShowOutToCombiner never calls GetFromTo inside its loops, so
		// this value and the start stay as read.
		to = new Vector3 (-100f, 99.36f, 0);
		StopCoroutine ("doShowOutToCombiner");
		StartCoroutine ("doShowOutToCombiner");
	}

	IEnumerator doShowOut ()
	{
		yield return new WaitForSeconds (.25f);
		bool enteyes = false;
		if (eFrom != null) {
			enteyes = true;
		}
		GetFromTo (enteyes);
		// A single entity source puts the effect on that entity's render and object layers; other
		// sources subscribe to scene changes instead.
		if (enteyes) {
			setRenderLayer (eFrom.rende.sortingLayerID, eFrom.gameObject.layer);
		} else {
			//uso lo stesso delegate dello zero per reagire ad un cambio di scena
			gC.gControl.AbbandonaScena -= OnLeaveScene;
			gC.gControl.AbbandonaScena += OnLeaveScene;
		}
		gC.gControl.playHelpSound ();
		me.Play (true);
		tempo = Time.time;
		while (Time.time < tempo + durata) {
			trn.Rotate (0, 0, speed);
			GetFromTo (enteyes);
			yield return new WaitForEndOfFrame ();
		} 
		foreach (ParticleSystem part in children) {
			// Only children whose duration equals 2.2 stop here; the rest keep emitting through
			// the second phase.
			if (part.duration == 2.2f)
				part.Stop ();
		}
		yield return new WaitForEndOfFrame ();
		tempo = Time.time;
		while (Time.time < tempo + duratab) {
			trn.Rotate (0, 0, speed);
			GetFromTo (enteyes);
			yield return new WaitForEndOfFrame ();
		}
		me.Stop (true);
		StopCoroutine ("doShowOut");
		Destroy (gameObject, 2f);
		ResetFromTo ();
	}

	IEnumerator doShowOutFromTo ()
	{
		//uso lo stesso delegate dello zero per reagire ad un cambio di scena
		gC.gControl.AbbandonaScena -= OnLeaveScene;
		gC.gControl.AbbandonaScena += OnLeaveScene;
		if (eFrom == null && eTo == null) {
			particleSystem.renderer.sortingLayerName = "LAST";
		}
		particleSystem.renderer.sortingOrder = 999;
		gC.gControl.OpenInventory ();
		yield return new WaitForSeconds (.25f);
		GetFromTo ();
		float length = Vector3.Distance (from, to);
		// Lerp fraction reduces to 0.4 × elapsed / durata: with durata 2 and duratab 3 it is 0.2
		// per second, reaching 0.6 by the end, so the effect travels 60% of the way.
		float movSpeed = length / durata * .4f;
		gC.gControl.playHelpSound ();
		me.Play (true);
		tempo = Time.time;
		while (Time.time < tempo + durata) {
			GetFromTo ();
			trn.Rotate (0, 0, speed);
			yield return new WaitForEndOfFrame ();
		} 
		foreach (ParticleSystem part in children) {
			if (part.duration == 2.2f)
				part.Stop ();
		}
		yield return new WaitForEndOfFrame ();
		tempo = Time.time;
		float startTime = Time.time;
		while (Time.time < tempo + duratab) {
			float covered = (Time.time - startTime) * movSpeed;
			float toCover = covered / length;
			GetFromTo ();
			// from and to are refreshed just before, so the flight follows endpoints that move.
			trn.position = Vector3.Lerp (from, to, toCover);
			trn.Rotate (0, 0, speed);
			yield return new WaitForEndOfFrame ();
		}
		me.Stop (true);
		StopCoroutine ("doShowOut");
		// Destroy is delayed so emitted particles can fade before the object goes.
		Destroy (gameObject, 2f);
		ResetFromTo ();
	}

	IEnumerator doShowOutToCombiner ()
	{
		//uso lo stesso delegate dello zero per reagire ad un cambio di scena
		gC.gControl.AbbandonaScena -= OnLeaveScene;
		gC.gControl.AbbandonaScena += OnLeaveScene;
		particleSystem.renderer.sortingLayerName = "foreground";
		particleSystem.renderer.sortingOrder = 2;
		gC.gControl.OpenInventory ();
		gC.gControl.OpenCombiner ();
		// Waits a full second, longer than the other modes, after opening the inventory and
		// combiner panels.
		yield return new WaitForSeconds (1);
		GetFromTo ();
		float length = Vector3.Distance (from, to);
		float movSpeed = length / durata * .4f;
		gC.gControl.playHelpSound ();
		me.Play (true);
		tempo = Time.time;
		while (Time.time < tempo + durata) {
			trn.Rotate (0, 0, speed);
			yield return new WaitForEndOfFrame ();
		}
		foreach (ParticleSystem part in children) {
			if (part.duration == 2.2f)
				part.Stop ();
		}
		yield return new WaitForEndOfFrame ();	
		tempo = Time.time;
		float startTime = Time.time;
		while (Time.time < tempo + duratab) {
			float covered = (Time.time - startTime) * movSpeed;
			float toCover = covered / length;
			trn.position = Vector3.Lerp (from, to, toCover);
			trn.Rotate (0, 0, speed);
			yield return new WaitForEndOfFrame ();
		}
		me.Stop (true);
		StopCoroutine ("doShowOut");
		Destroy (gameObject, 2f);
		ResetFromTo ();
	}

	void OnDestroy ()
	{
		// The guard avoids touching gC.gControl when it is already gone during teardown.
		if (gC.gControl != null)
            gC.gControl.AbbandonaScena -= OnLeaveScene;
	}

	/// <summary>
	/// Only drops the scene-change subscription; the effect keeps running.
	/// </summary>
	public void eliminaTutto ()
	{
		gC.gControl.AbbandonaScena -= OnLeaveScene;
	}

	//reagisco ad un cambio di scena
	void OnLeaveScene (object source, SYLADOREvent e)
	{
		gC.gControl.AbbandonaScena -= OnLeaveScene;
		if (me) {
			me.Stop (true);
			me.Clear (true);
		}
	}
}
