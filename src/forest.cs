/*
 * Keeps dense at 0: Start overwrites its random draw with 0, and both branches of Update's rare
 * check assign 0.
 */
using System;
using UnityEngine;

[Serializable]
public class forest : MonoBehaviour
{
  public int dense;

  public virtual void Start()
  {
    dense = UnityEngine.Random.Range(0, 2);
    dense = 0;
  }
  
  public virtual void Update()
  {
    if (UnityEngine.Random.Range(1, 3000) < 2)
    {
      if (dense == 0)
      {
        dense = 0;
      }
      else
      {
        dense = 0;
      }
    }
  }
}
