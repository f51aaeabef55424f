/*
 * Each call resolves the store anew, so when UDEA.GameKeys is replaced these helpers follow the
 * new one. Nothing here checks for null: with no store assigned, every method call throws
 * NullReferenceException. Subscriptions differ, since they go to a static event that stays the
 * same when the store changes.
 */
namespace SYLADOR {

	/// <summary>
	/// The game-key store under its other name: every member forwards to UDEA.GameKeys, so both
	/// names read and write one store. The short forms use the field "value".
	/// </summary>
	public static class GameKeys {

		/// <summary>
		/// Not cached: read on every access, so a store assigned after startup is picked up at
		/// once.
		/// </summary>
		static CMLGameKeys gk {
			get { return global::UDEA.GameKeys; }
		}

		/// <summary>
		/// A handler added here goes on the static event, so it keeps firing for whichever store is
		/// current.
		/// </summary>
		public static event CMLGameKeys.GameKeysEventHandler OnKeyEvent {
			add { CMLGameKeys.OnKeyEvent += value; }
			remove { CMLGameKeys.OnKeyEvent -= value; }
		}

		public static void Set(string key, string value, string field = "value") { gk.Set(key, value, field); }
		public static void Seti(string key, int value, string field = "value") { gk.Seti(key, value, field); }
		public static void Setf(string key, float value, string field = "value") { gk.Setf(key, value, field); }
		public static string Value(string key, string field = "value") { return gk.Value(key, field); }
		public static int Valuei(string key, string field = "value") { return gk.Valuei(key, field); }
		public static float Valuef(string key, string field = "value") { return gk.Valuef(key, field); }
		/// <summary>
		/// Example: a key holding "3" gets Add(key, 2), which stores "5"; a missing key reads as 0,
		/// so it stores "2".
		/// </summary>
		public static void Add(string key, float amount, string field = "value") { gk.Add(key, amount, field); }
		public static void Subtract(string key, float amount, string field = "value") { gk.Subtract(key, amount, field); }
		public static bool isStringEmpty(string key, string field = "value") { return gk.isStringEmpty(key, field); }
		public static bool HasExactly(string key, float value, string field = "value") { return gk.HasExactly(key, value, field); }
		public static bool DoesHave(string key, float value, string field = "value") { return gk.DoesHave(key, value, field); }
		public static bool DoesNotHave(string key, float value, string field = "value") { return gk.DoesNotHave(key, value, field); }
		public static cmlData GetFirstNodeOfType(string type) { return gk.GetFirstNodeOfType(type); }
		public static int GetFirstNodeOfTypei(string type) { return gk.GetFirstNodeOfTypei(type); }
	}
}
