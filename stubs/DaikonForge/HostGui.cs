// Stand-in for the Daikon Forge GUI library: the host's shortcuts for clicks and GUI drags (part of UnityEngine.Host).

namespace UnityEngine
{
	public static partial class Host
	{
		// A click on c (only if visible, enabled and interactive): raises Click, makes c the ActiveControl, then runs one frame.
		public static bool Click(dfControl c)
		{
			bool done = dfInput.Click(c, false);
			Frame();
			return done;
		}

		// A double click on c (same conditions): raises DoubleClick only, then runs one frame.
		public static bool DoubleClick(dfControl c)
		{
			bool done = c != null && c.CanClick;
			if (done) { dfGUIManager.SetActiveControl(c); c.RaiseDoubleClick(); }
			Frame();
			return done;
		}

		// A GUI drag: OnDragStart(from, args) to from's object; if a handler set State = Dragging, OnDragDrop(to, args)
		// with the same args (and Data) to to's object, then OnDragEnd(from, args) to from's object; then one frame.
		public static bool GuiDrag(dfControl from, dfControl to)
		{
			bool dragged = false;
			if (from != null && from.CanClick)
			{
				dfDragEventArgs args = new dfDragEventArgs();
				dfRun.Deliver(from, "OnDragStart", from, args);
				if (args.State == dfDragDropState.Dragging)
				{
					dragged = true;
					if (to != null && to.IsVisibleInHierarchy) dfRun.Deliver(to, "OnDragDrop", to, args);
					dfRun.Deliver(from, "OnDragEnd", from, args);
				}
			}
			Frame();
			return dragged;
		}
	}
}
