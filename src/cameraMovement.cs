/*
 * Keeps the camera at the Z gap to the Car measured in Start while following the car's X at
 * reduced scale.
 */
using System;
using UnityEngine;

[Serializable]
public class cameraMovement : MonoBehaviour
{
  public float distanceToCar;

  public virtual void Start()
  {
    distanceToCar = GameObject.Find("Car").transform.position.z - transform.position.z;
  }
  
  public virtual void Update()
  {
    // A car at x=8 puts the camera at x=2.
    float newX = GameObject.Find("Car").transform.position.x / 4;
    Vector3 position = transform.position;
    position.x = newX;
    transform.position = position;
    float newZ = GameObject.Find("Car").transform.position.z - distanceToCar;
    Vector3 positionForZ = transform.position;
    positionForZ.z = newZ;
    transform.position = positionForZ;
  }
}
