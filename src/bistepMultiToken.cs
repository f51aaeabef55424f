/*
 * Writes two sets of game keys, A and B, each from parallel name, field and value arrays. A step
 * writes index i only where all three arrays have an entry, so surplus entries in a longer array
 * are skipped.
 */
using UnityEngine;
using SYLADOR;

public class bistepMultiToken : MonoBehaviour {
	
		public string[] nomeA;
		public string[] campoA;
		public string[] valoreA;
		public string[] nomeB;
		public string[] campoB;
		public string[] valoreB;
		
		private void stepA() {

		for (int i=0;i<nomeA.Length;i++) {
			if(i<nomeA.Length && i<valoreA.Length && i<campoA.Length) {
				GameKeys.Set (nomeA[i],valoreA[i],campoA[i]);		
				}
			}
		}
		
		private void stepB() {
			
			for (int i=0;i<nomeB.Length;i++) {
				if(i<nomeB.Length && i<valoreB.Length && i<campoB.Length) {
					GameKeys.Set (nomeB[i],valoreB[i],campoB[i]);		
				}
			}
			
		}
}
