/*
 * Each frame, mirrors the tracked transform's position and rotation across the y = 0 plane.
 */
using UnityEngine;

public class Mirror : MonoBehaviour {

	public Transform original;

	void Update () 
	{
		transform.position = new Vector3(original.position.x, -original.position.y, original.position.z);
		// Negating y and w gives the same rotation as (-x, y, -z, w), the rotation reflected
		// across that plane.
		transform.rotation = new Quaternion(original.rotation.x, original.rotation.y * -1f, original.rotation.z, original.rotation.w*-1f);
	}
}
