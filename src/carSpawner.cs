/*
 * Each time its Z has advanced more than one unit since the last check, it may spawn a traffic car
 * in a random free lane, and occasionally a coin.
 */
using System;
using UnityEngine;

[Serializable]
public class carSpawner : MonoBehaviour
{
  public GameObject carPrefab;
  public GameObject coinPrefab;
  public int spawnRate;
  public int lastPosition;

  public carSpawner()
  {
    spawnRate = 200;
  }
  
  public virtual void Start()
  {
  }
  
  public virtual void Update()
  {
    if (transform.position.z > lastPosition + 1)
    {
      // Range(1, 1000) yields 1 to 999, so spawnRate 200 spawns on about 20 percent of checks.
      if (UnityEngine.Random.Range(1, 1000) < spawnRate)
      {
        // Lanes are -10, -5, 0, 5 and 10.
        int laneX = UnityEngine.Random.Range(-2, 3) * 5;
        bool blocked = false;
        GameObject[] cars = GameObject.FindGameObjectsWithTag("Car");
        foreach (GameObject otherCar in cars)
        {
          if (otherCar.transform.position.x == laneX)
          {
            // The lane is blocked by a car at exactly that X whose Z is greater than the spawner's
            // Z minus 7.
            if (transform.position.z - otherCar.transform.position.z < 7)
            {
              blocked = true;
            }
          }
        }
        if (blocked == false)
        {
          Instantiate(carPrefab, new Vector3(laneX, 0.4f, transform.position.z), Quaternion.Euler(0, 180, 0));
        }
      }
      if (UnityEngine.Random.Range(1, 1000) < 5)
      {
        int coinX = UnityEngine.Random.Range(-11, 12);
        Instantiate(coinPrefab, new Vector3(coinX, 1, transform.position.z), Quaternion.Euler(0, 180, 0));
      }
      lastPosition = (int) transform.position.z;
    }
  }
}
