using UnityEngine;

/// <summary>
/// Drag-and-drop test: the dragged icon carries Number as its payload.
/// </summary>
public class dragTest : MonoBehaviour {

	public int Number = 0; // o qualsiasi altro dato serva a identificare o distinguere le icone

	public void OnDragStart( dfControl control, dfDragEventArgs args )
	{
		// Change the drag state of the drag event args. For drag operations to start, the
		// .State value must be set to dfDragDropState.Dragging
		args.State = dfDragDropState.Dragging;

		// Data can be assigned to the DragDrop args, which can then be used to decide on what kind
		// of drop operations can legally occur. The .Data should never be set to null.
		args.Data = Number;

		// The event args must be "used" so that the drag drop system knows the event was processed
		// and can proceed appropriately.
		args.Use();
	}

	public void OnDragDrop( dfControl control, dfDragEventArgs args )
	{
		
		print("minchione arrivau");

		// Throws if the payload came from a source that did not store an int.
		int testNumber = (int)args.Data;

		Debug.Log( "Number dropped! Number was: " + testNumber );  
		
		// Change the drag drop state to make it clear that the element has been dropped.
		args.State = dfDragDropState.Dropped;

		// Use the event args to mark it used so that the drag drop system knows the event
		// was processed.
		args.Use();
	}

}
