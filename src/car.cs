/*
 * Drives one traffic car forward at a random speed while the player's status is 1, and freezes its
 * physics when that status is 0. On touching another Car-tagged body it stops both engines, may
 * spawn an explosion and pushes the two apart; touching a Coin adds to the saved coin total.
 */
using System;
using UnityEngine;

[Serializable]
public class car : MonoBehaviour
{
  public float speed;
  public int status;
  public int engine;
  public GameObject explosionPrefab;
  public GameObject explosionPrefab2;
  public GameObject explosionPrefab3;
  public int crashed;
  public Color color;

  public car()
  {
    status = 1;
  }
  
  public virtual void Start()
  {
    speed = UnityEngine.Random.Range(5f, 25f);
    // Integer Range excludes the top, so this gives 1 to 3, and each choice makes one colour
    // channel full with the others below 0.5.
    int colorChoice = UnityEngine.Random.Range(1, 4);
    if (colorChoice == 1)
    {
      color = new Color(1, UnityEngine.Random.Range(0, 0.5f), UnityEngine.Random.Range(0, 0.5f));
    }
    if (colorChoice == 2)
    {
      color = new Color(UnityEngine.Random.Range(0, 0.5f), 1, UnityEngine.Random.Range(0, 0.5f));
    }
    if (colorChoice == 3)
    {
      color = new Color(UnityEngine.Random.Range(0, 0.5f), UnityEngine.Random.Range(0, 0.5f), 1, 1);
    }
  }
  
  public virtual void Update()
  {
    status = ((player) GameObject.Find("Car").GetComponent(typeof(player))) .status;
    // About one frame in 99,999 stalls the engine.
    if (UnityEngine.Random.Range(1, 100000) == 2)
    {
      engine = 0;
    }
    // Movement needs engine equal to 1; nothing in this class sets it to 1.
    if (status == 1 && engine == 1)
    {
      rigidbody.isKinematic = false;
      transform.Translate(Vector3.forward * Time.deltaTime * speed);
    }
    if (engine == 0)
    {
      rigidbody.isKinematic = false;
    }
    if (status == 0)
    {
      // Checked last, so a stopped player overrides the non-kinematic settings above.
      rigidbody.isKinematic = true;
    }
  }
  
  public virtual void OnCollisionEnter(Collision objectCrash)
  {
    if (objectCrash.transform.tag == "Car")
    {
      if (crashed == 0)
      {
        audio.mute = true;
        if (PlayerPrefs.GetInt("graphic explosions") == 1)
        {
          Instantiate(explosionPrefab3, new Vector3(transform.position.x, transform.position.y + 1, transform.position.z + UnityEngine.Random.Range(0, 1.5f)), Quaternion.identity);
        }
        crashed = 1;
        engine = 0;
        ((car) objectCrash.transform.GetComponent(typeof(car))) .engine = 0;
        // Force is 1,700,000 to 2,000,000 from a point below; the +1 and -1 Z offsets push the two
        // cars in opposite directions.
        rigidbody.AddExplosionForce(UnityEngine.Random.Range(17, 21) * 100000, new Vector3(transform.position.x, transform.position.y - 3, transform.position.z + 1), 15, 10f);
        objectCrash.rigidbody.AddExplosionForce(UnityEngine.Random.Range(17, 21) * 100000, new Vector3(transform.position.x, transform.position.y - 3, transform.position.z - 1), 15, 10f);
      }
    }
    if (objectCrash.transform.tag == "Coin")
    {
      PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + 1);
    }
  }
}
