/*
 * On start scatters 3 to 9 copies of prefab r up to 40 units around this object in X and Z, one
 * unit higher and turned 90 degrees about Z.
 */
using System;
using UnityEngine;

[Serializable]
public class corn : MonoBehaviour
{
  public GameObject r;

  public virtual void Start()
  {
    int count = UnityEngine.Random.Range(3, 10);
    for (int i = 0; i < count; i++)
    {
      Instantiate(r, new Vector3(transform.position.x + UnityEngine.Random.Range(-40, 40), transform.position.y + 1, transform.position.z + UnityEngine.Random.Range(-40, 40)), Quaternion.Euler(0, 0, 90));
    }
  }
  
  public virtual void Update()
  {
  }
}
