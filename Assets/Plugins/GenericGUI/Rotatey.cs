/*
 * Spins the object backward about its local Y axis, rotationspeed degrees per second.
 */
using UnityEngine;

[System.Serializable]
public class Rotatey : MonoBehaviour {

 public int rotationspeed = 80; 

void Update () {
transform.Rotate(new Vector3(0,-Time.deltaTime*rotationspeed,0));
}
}
