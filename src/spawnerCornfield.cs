/*
 * While the cornfields flag is 1, places a corn object 58 to 69 units to either side of this
 * spawner and 40 units ahead.
 */
using UnityEngine;

public class spawnerCornfield : MonoBehaviour {

    public GameObject cornPrefab;

    void Start () {
	
	}
	
	void Update () {
        if (PlayerPrefs.GetInt("graphic cornfields") == 1)
        {
            // The chance grows with frame time: at 60 fps, about 16 of 999 rolls pass, roughly one
            // spawn per second.
            if (Random.Range(1, 1000) < 1000 * Time.deltaTime)
            {
                if (Random.Range(1, 20) < 10)
                    Instantiate(cornPrefab, new Vector3(transform.position.x + Random.Range(58, 70), -0.9f, transform.position.z + 40), Quaternion.identity);
                else
                    Instantiate(cornPrefab, new Vector3(transform.position.x - Random.Range(58, 70), -0.9f, transform.position.z + 40), Quaternion.identity);
            }
        }
	}
}
