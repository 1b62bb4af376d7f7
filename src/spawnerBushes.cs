/*
 * Each frame, may place a bush and a tree on one side of the spawner, chosen by the sign of
 * direction, when the matching graphics flag is 1.
 */
using UnityEngine;

public class spawnerBushes : MonoBehaviour {

    public GameObject bushPrefab;
    public GameObject treePrefab;
    public int direction = -1;

    void Start () {
	}
	
	void Update () {
        // The integer Random.Range(1, 150) yields 1 to 149, and 1 to 6 pass, about a 4 percent
        // chance per frame.
        if (PlayerPrefs.GetInt("graphic bushes") == 1 && Random.Range(1, 150) < 7)
        {
            float size = Random.Range(4f, 6f);
            // The offset is 16 to 19 units plus half the bush size, so larger bushes start farther
            // out.
            GameObject bush = (GameObject)Instantiate(bushPrefab, new Vector3(transform.position.x + (Random.Range(16, 20) + size / 2) * direction, 0, transform.position.z), Quaternion.identity);
            bush.transform.localScale = new Vector3(size, size, size);
            bush.renderer.material.color = new Color(Random.Range(0, 0.4f),Random.Range(0.5f,1), Random.Range(0.4f, 0.8f));
        }
        if (PlayerPrefs.GetInt("graphic trees") == 1)
        {
            // With a dense forest, the chance is 4 in 9 per frame at 16 to 24 units out. Otherwise
            // it is 4 in 299, spread up to 69 units out.
            if (((forest)GetComponent(typeof(forest))).dense == 1 && Random.Range(1, 10) < 5)
                Instantiate(treePrefab, new Vector3(transform.position.x + Random.Range(16, 25) * direction, Random.Range(1.8f, 4), transform.position.z), Quaternion.Euler(0, Random.Range(0, 360), 0));
            else if (Random.Range(1, 300) < 5)
                Instantiate(treePrefab, new Vector3(transform.position.x + Random.Range(16, 70)*direction, Random.Range(1.8f, 4), transform.position.z), Quaternion.Euler(0, Random.Range(0, 360), 0));
        }
        
	}
}
