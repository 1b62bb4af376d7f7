/*
 * Each frame, sets this object's material colour to the color of the car component on its parent.
 */
using UnityEngine;

public class randomColor : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
        gameObject.renderer.material.color = ((car)transform.parent.GetComponent(typeof(car))).color;
	}
}
