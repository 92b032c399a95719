/*
 * Moves the intro camera along a four-point path interpolated by iTween.PointOnPath while looking
 * at _target, and rolls the path forward with a new random point whenever progress passes
 * boundary. After time2 seconds, it releases the Rigidbodies under cubes and games with random
 * spins and eases the camera and _target toward fixed positions near gameLogo.
 */
using System;
using UnityEngine;

[System.Serializable]
public class RandomCamera : MonoBehaviour
{
    public float speed = 2.0f;
    public Transform _target;
    public Transform quabetixLogo;
    public Transform gameLogo;
    private float time1 = 2.0f;
    private float time2 = 4.0f;
    /// <summary>
    /// Marker objects mirror the path points, and SetMarkers keeps them in sync.
    /// </summary>
    private Transform[] markers = new Transform[4];
    private Vector3[]  path = new Vector3[4];
    private float fraction;
    private float _speed;
    private float boundary = 0.6666667f;
    private bool godown;

    public Transform quabetix;
    public Transform cubes;
    public Transform games;

    public virtual void Start () {
        for (var i = 0; i < path.Length; i++)
        {
            if (i < 10)
                path[i] = new Vector3(0, 1.48f, -1);
            else
                path[i] = RandomPoint();
            
            var go = new GameObject();
            go.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
            go.transform.position = path[i];
            markers[i] = go.transform;
        }

        // Converts world speed into fraction per second by dividing by path length; speed 2 over a
        // 4-unit path gives 0.5 per second.
        _speed = speed / GetPathLength ();
            
        _target.position = quabetixLogo.position;
	}
    
	public virtual void Update () {
        if (Time.time < time2)
        {
            transform.position = iTween.PointOnPath(path, fraction);
            transform.LookAt(_target);
            fraction = fraction + (Time.deltaTime * _speed);
        
            if (fraction > boundary)
            {
                // Drops the oldest point, pins path[1] to the current camera position, adds a
                // random point and resets fraction, then recomputes _speed for the new length.
                path[0] = path[1];
                path[1] = transform.position;
                path[2] = path[3];
                path[3] = RandomPoint();
                
                fraction = 0.33333334f;
                _speed = speed / GetPathLength ();
                SetMarkers();
            }
        }
        else
            if (!godown)
            {
                foreach (Transform cube in cubes)
                {
                    cube.GetComponent<Rigidbody>().isKinematic = false;
                    cube.GetComponent<Rigidbody>().WakeUp();
                    cube.GetComponent<Rigidbody>().angularVelocity = UnityEngine.Random.onUnitSphere * 1F;
                }
                
                foreach (Transform game in games)
                {
                    game.GetComponent<Rigidbody>().isKinematic = false;
                    game.GetComponent<Rigidbody>().WakeUp();
                    game.GetComponent<Rigidbody>().angularVelocity = UnityEngine.Random.onUnitSphere * 1F;
                }
                godown = true;
            }
            
        if (godown)
        {
            // Lerping by Time.deltaTime*2 moves a share of the remaining distance each frame, so
            // the motion eases into the targets.
            _target.position = Vector3.Lerp(_target.position, gameLogo.position, Time.deltaTime * 2);
            transform.position = Vector3.Lerp(transform.position, new Vector3(0, 0.48f, -1.5f), Time.deltaTime * 2);
            transform.LookAt(_target);
        }
	}

    public virtual void SetMarkers () {
        for (var i = 0; i < markers.Length; i++) 
            markers[i].position = path[i];
    }
    
    public virtual float GetPathLength () {
        float length = 0;
        for (var i = 1; i < path.Length; i++)
            length = length + Vector3.Distance (path[i - 1], path[i]);
        return length;
    }
    
    public virtual Vector3 RandomPoint () {
        // Before time1 seconds, points are random within a box around the logo; after that, every
        // new point is (0,0,-1).
        if (Time.time < time1)
        {
            var x = UnityEngine.Random.Range (-0.5f, 0.5f);
            var y = UnityEngine.Random.Range (1.18f, 1.78f);
            var z = UnityEngine.Random.Range (-0.3f, -1.0f);
            return new Vector3(x, y, z);
        }
        else
            return new Vector3(0, 0, -1);
    }
}
