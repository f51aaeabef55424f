using UnityEngine;
using static UDEA;
using System.Globalization;

public class luceTunnel : MonoBehaviour {

	Light luce;	
	string val;
	string[] valore;
	// Use this for initialization
	void Start () {
		luce = GetComponent<Light>();
		val = GameKeys.Value("tunneldest","tnl_" + GameKeys.Value("tunneldest","value"));
		if (val != "" && val.Length > 2)
		{
			// Drops the first and last characters, so "(1,0.5,0)" gives three parts; any other
			// count turns the light off.
			valore = val.Substring(1,val.Length-2).Split(',');
			if (valore.Length == 3)
			{
				Color col = new Color(0,0,0,1);
				// Invariant culture keeps '.' as the decimal mark in any locale.
				col.r = float.Parse(valore[0],CultureInfo.InvariantCulture);
				col.g = float.Parse(valore[1],CultureInfo.InvariantCulture);
				col.b = float.Parse(valore[2],CultureInfo.InvariantCulture);
				luce.color = col;
			}
			else 
			{
				luce.enabled = false;
			}
		}
		else 
		{
			luce.enabled = false;
		}
	}
}
