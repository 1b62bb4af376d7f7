/*
 * Each frame shows only the child whose name matches the saved car choice and deactivates every
 * other child.
 */
using System;
using UnityEngine;

[Serializable]
public class activateCar : MonoBehaviour
{
  public int car;

  public virtual void Start()
  {
  }
  
  public virtual void Update()
  {
    // Saved index 0 selects Model1.
    car = PlayerPrefs.GetInt("Car") + 1;
    for (int i = 0; i < transform.childCount; i++)
    {
      if (transform.GetChild(i).gameObject.name == "Model" + car)
      {
        transform.GetChild(i).gameObject.active = true;
      }
      else
      {
        transform.GetChild(i).gameObject.active = false;
      }
    }
  }
}
