/*
 * Gathers one-line public wrappers that forward to scene loading, inventory, music and the three
 * assigned sounds; each takes at most one string or int argument.
 */
using UnityEngine;

public class toolScript : MonoBehaviour {
	
	public Transform loadFocus;

	public AudioSource suonoA;
	public AudioSource suonoB;
	public AudioSource suonoC;

	public void notifyGoOut()
	{
		gC.gControl.ttx.goAway();
	}
	
	public void cambiaScena (string nomeScena)
	{
		// loadFocus must be assigned, because its world position is passed along with the scene
		// name.
		gC.gControl.finalLoad(nomeScena, loadFocus.position);
	}
	
	public void chiudiInventario()
	{
		gC.gControl.CloseInventory();
	}
	
	public void vaiABraccio()
	{
		gC.gControl.turnBraccioPlayerOn();
	}

	public void cambiaMusica (int brano)
	{
		sC.mM.mGetin(brano, false);
	}
	
	public void cambiaMusicaEndGame (int brano)
	{
		sC.mM.mGetinNow(brano, false);
	}

	public void eseguiSuonoA ()
	{
		suonoA.slPlay();
	}
	
	public void eseguiSuonoB ()
	{
		suonoB.slPlay();
	}

	public void eseguiSuonoC ()
	{
		suonoC.slPlay();
	}
}
