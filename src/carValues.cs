/*
 * Each frame copies its tuning values into the Spawner's carSpawner and the Car's player
 * component, overriding whatever they held.
 */
using System;
using UnityEngine;

[Serializable]
public class carValues : MonoBehaviour
{
  public int speed;
  public int speedRotation;
  public int carNumber;
  public int spawnRate;

  public carValues()
  {
    speed = 10;
    speedRotation = 40;
    spawnRate = 40;
  }
  
  public virtual void Start()
  {
  }
  
  /// <summary>
  /// Spawn chance grows with distance: spawner Z 400 with spawnRate 40 gives 40 + 10 = 50.
  /// </summary>
  public virtual void Update()
  {
    ((carSpawner) GameObject.Find("Spawner").GetComponent(typeof(carSpawner))) .spawnRate = (int) (40 + (GameObject.Find("Spawner").transform.position.z / spawnRate));
    ((player) GameObject.Find("Car").GetComponent(typeof(player))) .speed = speed;
    ((player) GameObject.Find("Car").GetComponent(typeof(player))) .speedRotation = speedRotation;
  }
}
