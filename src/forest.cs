using System;
using UnityEngine;

[Serializable]
public class forest : MonoBehaviour
{
  public int s;

  public virtual void Start()
  {
    s = UnityEngine.Random.Range(0, 2);
    s = 0;
  }
  
  public virtual void Update()
  {
    if (UnityEngine.Random.Range(1, 3000) < 2)
    {
      if (s == 0)
      {
        s = 0;
      }
      else
      {
        s = 0;
      }
    }
  }
}
