/*
 * Builds tutorial step descriptors from the static Tutorlist CML data, which must be assigned
 * before tutor is called. tutor takes the first node of the given type and returns null when there
 * is none or its level is too high. Otherwise it copies the node's fields into a docetSet with the
 * message translated. Each of the nfrec arrows gets its position from a literal vector or from a
 * named entity, UI object or inventory slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class docet : MonoBehaviour {

	private static CML _tutorlist;

	public static CML Tutorlist {
		get {
			return _tutorlist;
		}
		set {
			_tutorlist = value;
		}
	}

	public static docetSet tutor(string codice) {
        GameObject gobj;
		cmlData ds = Tutorlist.GetFirstNodeOfType(codice);
		// A step whose value is above the current tutorialLevel is skipped, so value 3 with
		// tutorialLevel 2 returns null.
		if (ds == null || ds.Int("value") > SYLADOR.GameKeys.Valuei("tutorialLevel","value")) { return null; }

		docetSet s = new docetSet();
		s.datatype = ds.data_type;
		s.isBlock = ds.Bool("isBlock");
		s.layOrd = ds.Int("layord");
		s.layName = ds.String("layname");
		s.openInv = ds.Bool("openinv");
		s.openComb = ds.Bool("opencmb");
		s.boxPos = ds.Vector("boxpos");
		s.msg = babel.trd(ds.String("msg"));
		s.actOut = ds.String("actout");
		s.ritardo = ds.Float("ritardo");
		s.miniGameIcons = ds.Int("mgicn");
		int nf = ds.Int("nfrec");
		s.arrowPos = new Vector3[nf];
		s.arrowRot = new float[nf];
		s.padre = new Transform[nf];

		for (int n = 0; n < nf; n++) {
            string chiave = "frec_" + n;
            string valore = ds.String(chiave);
            bool except = true;

            // A value containing "(" is read as a vector. Otherwise it must split on '@' or spaces
            // into exactly a kind and an id, such as "ui@Name".
            if (valore.Contains("(")) {
                s.arrowPos[n] = ds.Vector(chiave);
            } else {
                string[] ps = valore.Split(new char[] { '@', ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (ps.Length != 2) {
                    Debug.LogError("Errore sintassi in Tutolist: " + ds.data_type + ", in frec_" + n);
                } else {
                    switch (ps[0]) {
                        case "ente":
                            except = true;
                            foreach (ente e in sC.enti) {
                                if (e.id == ps[1]) {
                                    s.padre[n] = null;
                                    // Maps the entity's position plus hOff to the screen through
                                    // the first camera, then back to world space through the
                                    // second. padre stays null, so no transform is tied to this
                                    // arrow.
                                    s.arrowPos[n] = Camera.allCameras[1].ScreenToWorldPoint(Camera.allCameras[0].WorldToScreenPoint(e.trn.position + e.hOff));
                                    except = false;
                                    break;
                                }
                            }
                            if (except) {
                                Debug.LogError("Errore elemento " + ps[1] + " non in scena in Tutolist: " + ds.data_type + ", in frec_" + n);
                            }
                            break;
                        case "ui":
                            // UI and slot arrows store the found transform in padre as well as its
                            // current position.
                            gobj = GameObject.Find(ps[1]);
                            except = true;
                            if (gobj == null) {
                                Debug.LogError("Errore elemento " + ps[1] + " non in scena in Tutolist: " + ds.data_type + ", in frec_" + n);
                            } else {
                                s.padre[n] = gobj.transform;
                                s.arrowPos[n] = gobj.transform.position;
                                except = false;
                            }
                            break;
                        case "slot":
                            slot[] si = gC.gControl.invScrl.GetComponentsInChildren<slot>();
                            except = true;
                            foreach (slot sls in si) {
                                if (sls.id == ps[1]) {
                                    s.padre[n] = sls.transform;
                                    s.arrowPos[n] = sls.transform.position;
                                    except = false;
                                    break;
                                }
                            }
                            if (except) {
                                Debug.LogError("Errore elemento " + ps[1] + " non in inventario in Tutolist: " + ds.data_type + ", in frec_" + n);
                            }
                            break;
                    }
                }
            }
			// The rotation is read for every arrow, including those whose lookup failed and kept
			// the default zero position.
			s.arrowRot[n] = ds.Float("frot_" + n);

		}

		return s;
    }

	/// <summary>
	/// Data returned by tutor. arrowPos, arrowRot and padre all have length nfrec and share the
	/// index n.
	/// </summary>
	public class docetSet {
		public bool isBlock;
		public Vector2 boxPos;
		public Vector3[] arrowPos;
		public float[] arrowRot;
		public Transform[] padre;
		public string msg;
		public string actOut;
		public string layName;
		public string datatype;
		public bool openInv;
		public bool openComb;
		public int layOrd;
		public int miniGameIcons;
		public float ritardo;
	}

}
