/*
 * Drops a guardrail at this spawner's position every size units of forward travel, 11 by default.
 */
using UnityEngine;

public class spawnerGuardrail : MonoBehaviour {

    public GameObject guardrailPrefab;
    public float lastSpawnPosition;
    public int size =11;

    void Start () {
        // Starting one size behind makes the first piece appear on the first Update: start z 0
        // gives a threshold of -11 + 11 = 0.
        lastSpawnPosition = transform.position.z - size;
	}
	
	void Update () {
        if (transform.position.z >= lastSpawnPosition + size)
        {
            Instantiate(guardrailPrefab, new Vector3(transform.position.x, transform.position.y, transform.position.z), Quaternion.identity);
            lastSpawnPosition = transform.position.z;
        }
	}
}
