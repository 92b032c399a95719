using UnityEngine;

/// <summary>
/// Data-only component holding one checker's state, with no per-frame logic.
/// </summary>
public class CheckerInfo : MonoBehaviour {

	//reachHome indicates the checker is on the player's home point, for bear off mode.
	public bool reachHome;   

	//checker owner
	public int playerOwner;  

	//used to store the position of the checker when at bar, for calculating the escape direction.
	public Vector3 prevPos;
}
