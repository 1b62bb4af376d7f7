/*
 * Destroys its object once it lies more than distance units behind the object named Car along Z.
 */
using System;
using UnityEngine;

[Serializable]
public class destroyObject : MonoBehaviour
{
  public float distance;

  public virtual void Start()
  {
  }
  
  public virtual void Update()
  {
    if (transform.position.z < GameObject.Find("Car").transform.position.z - distance)
    {
      Destroy(gameObject);
    }
  }
}
