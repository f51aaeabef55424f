using UnityEngine;

/// <summary>
/// Marks the blocking sprite of a tutorial box (gC.bloccoTutor): while a box is open, a tap on it shows the box
/// again instead of closing it (sC.OnTap).
/// </summary>
public class tutorBlock : MonoBehaviour {
}
