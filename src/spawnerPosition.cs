/*
 * Each frame, sets this object's z to 100 units beyond the object named "Car", leaving x and y as
 * they are.
 */
using UnityEngine;

public class spawnerPosition : MonoBehaviour {

	void Start () {

	}
	
	void Update () {
        float targetZ = GameObject.Find("Car").transform.position.z + 100;
        Vector3 newPosition = transform.position;
        newPosition.z = targetZ;
        transform.position = newPosition;
	}
}
