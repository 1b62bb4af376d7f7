/*
 * Spins the object about the world Y axis at 60 degrees per second, scaled by frame time, and
 * records its starting height once in Start.
 */
using System;
using UnityEngine;

[Serializable]
public class Coin : MonoBehaviour
{
  public float positionYStart;
  public int counter;

  public virtual void Start()
  {
    positionYStart = transform.position.y;
  }
  
  public virtual void Update()
  {
    counter = (int) (counter + (100 * Time.deltaTime));
    float newAngle = (transform.eulerAngles.y + (60 * Time.deltaTime));
    Vector3 angles = transform.eulerAngles;
    angles.y = newAngle;
    transform.eulerAngles = angles;
  }
}
