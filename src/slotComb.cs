/*
 * Holds at most one inventory slot dropped onto the combiner area and moves it between the
 * combiner and the drag system. A drop stores the slot in droppedSlot and parents its icon here;
 * dragging it out hands it to sC.currentSlot; backMe returns it to its own parent over two frames;
 * purge consumes it. Each path resets the shared drag flags on the slot and on sC, then clears
 * droppedSlot, so the combiner is empty again.
 */
using UnityEngine;
using System.Collections;

public class slotComb : MonoBehaviour
{
	[HideInInspector]
	public int idx = 0;
	[HideInInspector]
	public slot droppedSlot;

	/// <summary>
	/// Consumes the held slot: its icon goes back under the slot's own transform and one unit is
	/// subtracted from the game key named by the slot id.
	/// </summary>
	public void purge ()
	{
		if (droppedSlot == null)
			return;

		droppedSlot.disableMe = false;
		droppedSlot.isDrag = false;
		sC.inDragging = false;
		sC.isGuiDrag = false;
		droppedSlot.icnTrsn.parent = droppedSlot.transform;
		SYLADOR.GameKeys.Subtract(droppedSlot.id, 1f);
		droppedSlot.taken();
		droppedSlot = null;
	}

	/// <summary>
	/// Returns the held slot to the inventory without consuming it; does nothing when the combiner
	/// is empty.
	/// </summary>
	public void backMe ()
	{
		if (droppedSlot == null)
			return;
		droppedSlot.disableMe = false;
		droppedSlot.isDrag = false;
		sC.inDragging = false;
		sC.isGuiDrag = false;
		StartCoroutine ("doBackMe");
	}

	/// <summary>
	/// Each step rechecks droppedSlot because it can be cleared by other calls while this coroutine
	/// waits between frames.
	/// </summary>
	IEnumerator doBackMe ()
	{
		if (droppedSlot != null) {
			droppedSlot.icona.BringToFront ();
		}
		yield return new WaitForEndOfFrame ();
		if (droppedSlot != null)
			droppedSlot.icnTrsn.parent = droppedSlot.padreNew;
		if (droppedSlot != null) {
			droppedSlot.icona.BringToFront ();
		}
		yield return new WaitForEndOfFrame ();
		if (droppedSlot != null)
			droppedSlot.OnDragEnded (.35f);
		droppedSlot = null;
		StopCoroutine ("doBackMe");
	}

	public void OnDragStart (dfControl control, dfDragEventArgs args)
	{
		if (droppedSlot == null)
			return;
		// A drag started while the right mouse button is held is ignored and the slot stays in the
		// combiner.
		if (Input.GetMouseButton (1))
			return;
		args.State = dfDragDropState.Dragging;
		args.Data = droppedSlot;
		//comunico che mi sono spostato dalla combo
		SYLADOR.GameKeys.Set("carrier", droppedSlot.id);
		args.Use ();
		droppedSlot.disableMe = false;
		droppedSlot.isDrag = true;
		sC.inDragging = true;
		sC.isGuiDrag = true;
		droppedSlot.icnTrsn.parent = droppedSlot.padreNew;
		sC.currentSlot = droppedSlot;
		// Cleared before combRefresh(false) so the refresh already sees an empty combiner.
		droppedSlot = null;
		gC.gControl.combRefresh (false);
		gC.cmbpaneOp = !gC.cmbpaneOp;
	}

	public void OnDragDrop (dfControl control, dfDragEventArgs args)
	{
		// Only one slot can sit here; a second drop is refused while one is held.
		if (droppedSlot != null)
			return;
		sC.currentSlot = null;
		droppedSlot = (slot)args.Data;
		args.State = dfDragDropState.Dropped;
		args.Use ();
		//comunico che mi sono fermato dentro la combo
		SYLADOR.GameKeys.Set("carrier", string.Empty);

		gC.gControl.combDropSound.slPlay ();
		droppedSlot.droppedInComb ();
		droppedSlot.disableMe = true;
		droppedSlot.isDrag = false;
		sC.inDragging = false;
		sC.isGuiDrag = false;
		resetIconPos ();
		gC.gControl.combRefresh (true);
		gC.cmbpaneOp = !gC.cmbpaneOp;
	}

	public void OnDragEnd (dfControl source, dfDragEventArgs args)
	{
	}

	void OnLevelWasLoaded ()
	{
		if (droppedSlot != null)
			resetIconPos ();
	}

	void resetIconPos ()
	{
		droppedSlot.icnTrsn.parent = transform;
		// Offsets by half the icon size, e.g. a 64×48 icon gets position (-32, 24, 0).
		droppedSlot.icona.Position = Vector3.zero + new Vector3 (-droppedSlot.icona.Width / 2f, droppedSlot.icona.Height / 2f, 0);
	}
}
