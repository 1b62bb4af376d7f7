/*
 * Places a ground tile at x 0 and the spawner's z each time the spawner reaches lastSpawnPosition,
 * then sets the next threshold 200 units further on.
 */
using UnityEngine;

public class spawnerGround : MonoBehaviour {

    public GameObject groundPrefab;
    public float lastSpawnPosition;

    void Start () {
	
	}
	
	void Update () {
        if (transform.position.z >= lastSpawnPosition)
        {
            Instantiate(groundPrefab, new Vector3(0, 0, transform.position.z), Quaternion.identity);
            lastSpawnPosition = transform.position.z + 200;
        }
	}
}
