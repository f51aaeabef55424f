// Stand-in for the Unity engine (UnityEngine): the host's entry (not Unity API) that runs frames, scenes and input.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PointerPhase { Down, Move, Up }

	public static partial class Host
	{
		public static readonly List<Exception> Errors = new List<Exception>();
		public static bool QuitRequested { get; internal set; }
		public static readonly List<string> OpenedUrls = new List<string>();

		public static event Action<string> OnSceneLoaded;
		internal static event Action<PointerPhase, int, Vector2> GuiPointer;
		internal static event Action<PointerPhase, int, Vector2> GesturePointer;
		// Raised at the end of Reset, for other stand-ins' statics.
		internal static event Action Resetting;

		public static void Reset()
		{
			Engine.Reset();
			Application.loadedLevelName = "";
			Application.loadedLevel = 0;
			Input.Clear();
			SetScreen(1024, 768, 96f);
			QuitRequested = false;
			OpenedUrls.Clear();
			Raise(Resetting);
			Errors.Clear();
		}

		public static void Frame() { Engine.RunFrame(); }
		public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }
		public static void RunSeconds(float seconds) { RunFrames((int)Math.Ceiling(seconds / Engine.Step - 1e-3)); }
		public static bool RunUntil(Func<bool> cond, float maxSeconds)
		{
			int frames = (int)Math.Ceiling(maxSeconds / Engine.Step - 1e-3);
			for (int i = 0; i < frames; i++)
			{
				if (cond()) return true;
				Frame();
			}
			return cond();
		}

		public static void RegisterScene(string name, int buildIndex, Action build)
		{
			Engine.scenes[name] = new KeyValuePair<int, Action>(buildIndex, build);
		}
		public static void LoadSceneNow(string name)
		{
			Application.LoadLevel(name);
			Frame();
		}
		internal static void RaiseSceneLoaded(string name)
		{
			if (OnSceneLoaded == null) return;
			foreach (Delegate d in OnSceneLoaded.GetInvocationList())
				try { ((Action<string>)d)(name); } catch (Exception e) { ReportException(e); }
		}

		// Blank objects for the component's unassigned public / [SerializeField] engine-object fields
		// ([HideInInspector] ones stay as they are): components, GameObjects and Transforms on new child objects
		// named after the field, other objects new and named after the field; null arrays, lists and strings become empty ones.
		public static T FillInspector<T>(T c) where T : Component
		{
			Engine.FillInspector(c);
			return c;
		}

		// An exception from a script callback: recorded, printed, and the frame goes on.
		public static void ReportException(Exception e)
		{
			Errors.Add(e);
			Console.Error.WriteLine("Exception: " + e);
		}

		public static void SetScreen(int width, int height, float dpi)
		{
			Screen.width = width;
			Screen.height = height;
			Screen.dpi = dpi;
		}
		// Folder holding persistent/ and data/ (instead of GAME_DATA_PATH or ./data); PlayerPrefs are read from there.
		public static void SetDataPath(string dir) { Application.dataRoot = dir; }

		// ---- pointer input (screen pixels, origin bottom-left) ----

		public static void PointerDown(int finger, Vector2 pos) { Pointer(PointerPhase.Down, finger, pos); }
		public static void PointerMove(int finger, Vector2 pos) { Pointer(PointerPhase.Move, finger, pos); }
		public static void PointerUp(int finger, Vector2 pos) { Pointer(PointerPhase.Up, finger, pos); }

		static void Pointer(PointerPhase phase, int finger, Vector2 pos)
		{
			Input.Set(finger, pos, phase != PointerPhase.Up);
			Raise(GuiPointer, phase, finger, pos);
			Raise(GesturePointer, phase, finger, pos);
		}

		static void Raise(Action<PointerPhase, int, Vector2> ev, PointerPhase phase, int finger, Vector2 pos)
		{
			if (ev == null) return;
			foreach (Delegate d in ev.GetInvocationList())
				try { ((Action<PointerPhase, int, Vector2>)d)(phase, finger, pos); } catch (Exception e) { ReportException(e); }
		}
		static void Raise(Action ev)
		{
			if (ev == null) return;
			foreach (Delegate d in ev.GetInvocationList())
				try { ((Action)d)(); } catch (Exception e) { ReportException(e); }
		}

		public static void Tap(Vector2 pos)
		{
			PointerDown(0, pos);
			Frame();
			PointerUp(0, pos);
			Frame();
		}

		public static void Drag(int finger, params Vector2[] points)
		{
			PointerDown(finger, points[0]);
			Frame();
			for (int i = 1; i < points.Length; i++)
			{
				PointerMove(finger, points[i]);
				Frame();
			}
			PointerUp(finger, points[points.Length - 1]);
			Frame();
		}

		// Fingers 0 and 1 side by side around center, from one distance to the other in 5 steps.
		public static void Pinch(Vector2 center, float fromDistance, float toDistance)
		{
			Vector2 half = new Vector2(fromDistance / 2f, 0f);
			PointerDown(0, center - half);
			PointerDown(1, center + half);
			Frame();
			for (int i = 1; i <= 5; i++)
			{
				half = new Vector2((fromDistance + (toDistance - fromDistance) * i / 5f) / 2f, 0f);
				PointerMove(0, center - half);
				PointerMove(1, center + half);
				Frame();
			}
			PointerUp(0, center - half);
			PointerUp(1, center + half);
			Frame();
		}

		public static void TapWorld(Vector3 world)
		{
			Vector3 s = Camera.main.WorldToScreenPoint(world);
			Tap(new Vector2(s.x, s.y));
		}
	}
}
