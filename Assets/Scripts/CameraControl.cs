using UnityEngine;

/// <summary>
/// Both flags are set by DiceBehaviour.ThrowEnd when a dice finishes its tween.
/// </summary>
public class CameraControl : MonoBehaviour {

	//set when each dice has tweened to his show position.
	public bool dice_1_Arrived;
	public bool dice_2_Arrived;
}
