/*
 * Tracks which hint entries from a CML collection are active and moves through a chain of them.
 * The active set starts as the entries whose "value" field is "open". While the first entry's
 * requirements are satisfied, every entry in the set is marked complete and the set is replaced by
 * the entries whose hId equals the first one's unlockHintbyID and whose value is "close", each
 * then set open. Hints must be assigned, directly or through ResetHints, before any lookup,
 * because s_lHints is read without a null check.
 */
using UnityEngine;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;

public class HelpManager : MonoBehaviour {

    private static List<Hint> s_hCurrentHints = new List<Hint>();
    private static CML s_lHints;
    private static Hint s_hCurrentHint;
	
    public static CML Hints {
        set {s_lHints = value;}
        get {return s_lHints;}
    }

    /// <summary>
    /// Moves the chain forward, with possible sparkling, and then returns the first active hint, or
    /// null when the set is empty.
    /// </summary>
    public static Hint GetHint(bool silente = false) {
        FindCurrentHint(silente);
        s_hCurrentHint = s_hCurrentHints.FirstOrDefault();
        return s_hCurrentHint;
    }

	/// <summary>
	/// Runs the same rebuild-and-advance loop as FindCurrentHint but makes no hint sparkle.
	/// </summary>
	public static void SyncHint(){
		if(s_hCurrentHints.Count == 0){
			List <cmlData> nodes = s_lHints.DataWithField("value", "open", true);
			foreach (cmlData obj in nodes) {
				s_hCurrentHints.Add(new Hint(obj));
			}
			if(s_hCurrentHints.Count == 0){
				return;
			}
		}
		if(s_hCurrentHints [0] == null){
			return;
		}
		// Each pass replaces the whole set, so the loop ends when a replacement set is empty or
		// when its first entry's requirements are not yet met.
		while(s_hCurrentHints [0].RequirementsSatisfied()) {
			int nextId = s_hCurrentHints [0].unlockHintbyID;
			foreach (Hint obj in s_hCurrentHints) {
				obj.SetStatus(Hint.Status.complete);
			}
			s_hCurrentHints.Clear();
			List<cmlData> nodes = s_lHints.DataWithField("hId", nextId.ToString(),true);
			foreach (cmlData obj in nodes) {
				if(obj.String("value") == "close"){
					Hint hint = new Hint(obj);
					hint.SetStatus(Hint.Status.open);
					s_hCurrentHints.Add(hint);
				}
			}
			if(s_hCurrentHints.Count == 0){
				return;
			}
		}
	}

    /// <summary>
    /// The active list is not cleared here, so a non-empty set carries over and is advanced against
    /// the new collection.
    /// </summary>
    public static void ResetHints(CML hints)
    {
        s_hCurrentHint = null;
        s_lHints = hints;
        FindCurrentHint(false);
    }

    public static cmlData GetHintAsCML() {
        // Uses id as an index into Elements; the hint is the one GetHint finds.
        return s_lHints.Elements[GetHint().id];
    }
	
    private static void FindCurrentHint(bool silente = false) {
		if(s_hCurrentHints.Count == 0){
			List <cmlData> nodes = s_lHints.DataWithField("value", "open", true);
			foreach (cmlData obj in nodes) {
				s_hCurrentHints.Add(new Hint(obj));
			}
			if(s_hCurrentHints.Count == 0){
				return;
			}
		}
		if(s_hCurrentHints [0] == null){
			return;
		}
		while(s_hCurrentHints [0].RequirementsSatisfied()) {
			int nextId = s_hCurrentHints [0].unlockHintbyID;
			foreach (Hint obj in s_hCurrentHints) {
				obj.SetStatus(Hint.Status.complete);
			}
			s_hCurrentHints.Clear();
			List<cmlData> nodes = s_lHints.DataWithField("hId", nextId.ToString(),true);
			foreach (cmlData obj in nodes) {
				if(obj.String("value") == "close"){
					Hint hint = new Hint(obj);
					hint.SetStatus(Hint.Status.open);
					s_hCurrentHints.Add(hint);
				}
			}
			if(s_hCurrentHints.Count == 0){
				return;
			}
		}
		// A single active hint always sparkles. When there are several, only those whose closeup
		// key holds exactly the parsed value sparkle.
		if(s_hCurrentHints.Count == 1){
			s_hCurrentHints[0].Sparkle(silente);
		} else {
			foreach(Hint obj in s_hCurrentHints){
				// The value is parsed with the invariant culture, so "2.5" reads as 2.5 on any
				// device locale.
				if(SYLADOR.GameKeys.HasExactly(obj.closeup.key, float.Parse(obj.closeup.value,CultureInfo.InvariantCulture))){
					obj.Sparkle(silente);
				}
			}
		}
    }

    /// <summary>
    /// Builds a Hint from the element at index id and keeps only the first requirement parsed from
    /// "closeup". "sprk" is split on commas with empty entries dropped, so "a,,b" gives a and b.
    /// </summary>
    private static Hint ParseElement(int id) {
        cmlData data = Hints.Elements[id];
        Hint hint = new Hint() {
			id = id,
			status = data.String("value"),
			location = data.String("loc"),
            requirements = Requirements.Parse(data.String("rqr")),
            closeup = Requirements.Parse(data.String("closeup"))[0],
            sparkling = data.String("sprk").Split(new char[]{','}, System.StringSplitOptions.RemoveEmptyEntries).ToList<string>(),
            onLocationMessage = data.String("rloc"),
            onWrongLocationMessage = data.String("wloc")
			};
        return hint;
    }
}
