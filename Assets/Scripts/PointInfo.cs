using UnityEngine;

/// <summary>
/// Scenes gives bars and bear-offs -1 for the player who doesn't use them.
/// </summary>
public class PointInfo : MonoBehaviour {

	//the index of this point in each player's board order (24 = bear off, 25 = bar).
	public int player_1_PointNumber;
	public int player_2_PointNumber;
}
