/*
 * Drives the player's car in an endless run. The car moves forward at a fixed speed, each key
 * press or new touch flips the steering, and the z distance becomes the score. status picks the
 * mode: 1 means driving, 2 a crash menu, 3 an upload after an online run, and any other value
 * makes the rigidbody kinematic. A collision with an object tagged "Finish" or "Car" ends the run
 * and chooses 2 or 3 from the "isOnline" flag; AddScore later turns 3 into 2. Coroutines query a
 * score server, and PlayerPrefs carries car, coins, records and graphics flags between scenes.
 */
using UnityEngine;
using System.Collections;

public class player : MonoBehaviour {

    /// <summary>
    /// Steering mode: 1 turns toward yaw 10, 0 toward yaw 350, and 2 sets yaw straight to 0.
    /// </summary>
    public int direction;
    public int speed = 10;
    public float speedRotation;
    public int status = 1;
    /// <summary>
    /// Set to 1 after the first status-3 frame, so AddScore starts only once per crash.
    /// </summary>
    public int score_added;
    public GameObject explosionPrefab;
    public GameObject explosionPrefab2;
    public GameObject explosionPrefab3;
    public int gBushes, gTrees, gExplosions, gCornfields;
    /// <summary>
    /// Start replaces these initial values with 19 and 10.
    /// </summary>
    public int screenX = Screen.width / 100, screenY = Screen.height / 100;
    public float points;
    public string userRecord;
    /// <summary>
    /// 1 after the latest connection check succeeded, 0 after it failed or before any check has
    /// finished.
    /// </summary>
    public int internetConnection;
    /// <summary>
    /// Set to 1 by a crash so OnGUI starts GetScoreUser a single time.
    /// </summary>
    public int loadScore;

    public GUIStyle styleButtonCenter;
    public GUIStyle styleButtonLeft;
    public GUIStyle styleButtonRight;
    public GUIStyle styleButtonCenterSmall;
    public GUIStyle styleButtonCenterGrey;

    public int timeScale = 1;

    private Vector3 scale;
    void Start() {
        // Checked at start so the crash menu already knows whether to offer online play.
        StartCoroutine(checkConnection());
        status = 1;
        score_added = 0;
        float groundHeight = 0.3975051f;
        Vector3 newPosition = transform.position;
        newPosition.y = groundHeight;
        transform.position = newPosition;
        Time.timeScale = 1;
        screenX = 19;
        screenY = 10;
        AudioListener.pause = false;
    }
    void Update() {
        Debug.Log(PlayerPrefs.GetInt("isOnline"));
        float groundHeight = 0.3975051f;
        Vector3 newPosition = transform.position;
        newPosition.y = groundHeight;
        transform.position = newPosition;
        // points still holds the previous frame's value here, because it is recomputed below. Each
        // car index keeps its own record key.
        if(points > PlayerPrefs.GetInt("CarRecord" + PlayerPrefs.GetInt("Car")))
        {
            PlayerPrefs.SetInt("CarRecord" + PlayerPrefs.GetInt("Car"), (int) points);
        }

        gBushes = PlayerPrefs.GetInt("graphic bushes");
        gTrees = PlayerPrefs.GetInt("graphic trees");
        gCornfields = PlayerPrefs.GetInt("graphic cornfields");
        gExplosions = PlayerPrefs.GetInt("graphic explosions");

        // The score is the z position rounded, so z 123.6 gives 124.
        points = Mathf.Round(transform.position.z);

        if (status == 1)
        {
            Time.timeScale = 1;
            // Both the "a" key and the start of the first touch flip direction between 0 and 1.
            if (Input.GetKeyDown("a"))
            {
                if (direction == 0)
                    direction = 1;
                else
                    direction = 0;
            }
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    if (direction == 0)
                        direction = 1;
                    else
                        direction = 0;
                }
            }
            // While driving, this height overrides the one set at the top of Update.
            Vector3 drivePosition = transform.position;
            drivePosition.y = 0.03f;
            transform.position = drivePosition;
            // The move is in local space, so it follows the current yaw at speed units per second.
            transform.Translate(Vector3.forward * Time.deltaTime * speed);
            if (direction == 1)
            {
                // eulerAngles.y lies in 0..360, and values above 180 act as a left turn that is
                // still unwinding. Turning right keeps increasing yaw until it reaches 10; for
                // example, 355 passes 360, wraps to 0, then climbs to 10. The last frame's step
                // can overshoot the limit slightly.
                if (transform.eulerAngles.y < 10 || transform.eulerAngles.y > 180)
                {
                    Vector3 angles = transform.eulerAngles;
                    angles.y = transform.eulerAngles.y + speedRotation * Time.deltaTime;
                    transform.eulerAngles = angles;
                }
            }

            if (direction == 0)
            {
                // The mirror case: yaw decreases until it is 350 or below, so from 5 it goes down
                // through 0 and wraps to 350.
                if (transform.eulerAngles.y > 350 || transform.eulerAngles.y < 180)
                {
                    Vector3 angles = transform.eulerAngles;
                    angles.y = transform.eulerAngles.y - speedRotation * Time.deltaTime;
                    transform.eulerAngles = angles;
                }
            }
            if (direction == 2)
            {
                Vector3 angles = transform.eulerAngles;
                angles.y = 0;
                transform.eulerAngles = angles;
            }
        }
        else if (status == 2)
        {
            // A new Pause starts every frame until time stops. Later coroutines either find the
            // scale already at 0 or stay waiting, because WaitForSeconds uses scaled time.
            if (Time.timeScale > 0)
                StartCoroutine(Pause());
        }
        else if (status == 3)
        {
            // Starts the upload once and clears "isOnline", so the next run is a normal one unless
            // it is paid for again.
            if (score_added == 0)
            {
                StartCoroutine(AddScore());
                score_added = 1;
                PlayerPrefs.SetInt("isOnline", 0);
            }
        }
        else
        {
            rigidbody.isKinematic = true;
        }
        // Any object tagged "Coin" within 3 units is removed and adds one to the stored coin
        // count.
        GameObject[] coins = GameObject.FindGameObjectsWithTag("Coin");
        foreach (GameObject coin in coins)
        {
            if (Vector3.Distance(transform.position, coin.transform.position) < 3)
            {
                Destroy(coin);
                PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + 1);
            }
        }
    }
    void OnCollisionEnter(Collision objectCrash)
    {
        // Lets the explosion forces below move the car.
        rigidbody.isKinematic = false;
        if (objectCrash.transform.tag == "Finish" || objectCrash.transform.tag == "Car")
        {
            if (PlayerPrefs.GetInt("graphic explosions") == 1)
            {
                Instantiate(explosionPrefab2, new Vector3(transform.position.x, transform.position.y + 1, transform.position.z + Random.Range(0, 1.5f)), Quaternion.identity);
                Instantiate(explosionPrefab3, new Vector3(transform.position.x, transform.position.y + 1, transform.position.z + Random.Range(0, 1.5f)), Quaternion.identity);
            }

            // The integer Random.Range(17, 21) yields 17 to 20, so the force is between 1,700,000
            // and 2,000,000. It pushes from 3 below and 1 ahead of the car, with radius 15 and
            // upward modifier 10. The hit object gets the same force from 1 behind.
            rigidbody.AddExplosionForce(Random.Range(17, 21) * 100000, new Vector3(transform.position.x, transform.position.y - 3, transform.position.z + 1), 15, 10);
            objectCrash.rigidbody?.AddExplosionForce(Random.Range(17, 21) * 100000, new Vector3(transform.position.x, transform.position.y - 3, transform.position.z - 1), 15, 10);
            if (PlayerPrefs.GetInt("isOnline") == 1)
            {
                status = 3;
            }
            else
            {
                status = 2;
            }

            loadScore = 1;
        }
    }
    IEnumerator Pause()
    {
        // Waits half a second of scaled time so the crash plays out before time and audio stop.
        yield return new WaitForSeconds(0.5f);
        if (Time.timeScale > 0)
        {
            Time.timeScale = 0;
            AudioListener.pause = true;
        }
    }

    void OnGUI()
    {
        scale.x = Screen.width / 1920f;
        scale.y = Screen.height / 1080f;
        scale.z = 1;
        Matrix4x4 svMat = GUI.matrix;
        GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, scale);

        if (status == 1 && PlayerPrefs.GetInt("isOnline") == 1 )
        {
            GUI.Label(new Rect(screenX * 50 - 250, screenY * 95, 500, 200), "Online", styleButtonCenter);
        }
        if (status == 2)
        {
            if (GUI.Button(new Rect(screenX * 50 - 350, screenY * 10, 700, 200), "Normal", styleButtonCenter))
            {
                Application.LoadLevel(1);
            }
            // Offline: the grey button runs the check again, and after a success the next GUI pass
            // shows the paid option.
            if (internetConnection == 0)
            {
                if (GUI.Button(new Rect(screenX * 50 - 350, screenY * 50 - 100, 700, 200), "Online", styleButtonCenterGrey))
                {
                    StartCoroutine(checkConnection());
                }
                GUI.Label(new Rect(screenX * 50 - 200, screenY * 50, 400, 200), "(No connection. Click for new try!)", styleButtonCenterSmall);
            }
            else
            {
                // Online play costs 10 coins. With 12 coins, pressing the button sets "isOnline",
                // leaves 2 coins and reloads scene 1. Below 10 coins the grey button does nothing.
                if (PlayerPrefs.GetInt("Coins") < 10)
                {
                    if (GUI.Button(new Rect(screenX * 50 - 350, screenY * 50 - 100, 700, 200), "Online (10C)", styleButtonCenterGrey))
                    {

                    }
                    GUI.Label(new Rect(screenX * 50 - 200, screenY * 50, 400, 200), "(Not enough Coins)", styleButtonCenterSmall);
                   
                }
                else
                {
                    if (GUI.Button(new Rect(screenX * 50 - 350, screenY * 50 - 100, 700, 200), "Online", styleButtonCenter))
                    {
                        PlayerPrefs.SetInt("isOnline", 1);
                        PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") - 10);
                        Application.LoadLevel(1);
                    }
                    GUI.Label(new Rect(screenX * 50 - 200, screenY * 50, 400, 200), "("+"Record: " +userRecord + ")", styleButtonCenterSmall);
                }
            }
            if (GUI.Button(new Rect(screenX * 50 - 350, screenY * 90 - 200, 700, 200), "Menu", styleButtonCenter))
            {
                Application.LoadLevel(0);
            }
            // Fetches the server record for the current car once per crash; the result appears
            // under the online button as userRecord.
            if (loadScore == 1)
            {
                StartCoroutine(GetScoreUser(PlayerPrefs.GetInt("Car")));
                loadScore = 0;
            }
            // Shows the locally stored record, which Update keeps at the best distance for this
            // car.
            GUI.Label(new Rect(screenX * 50 - 200, screenY * 10 + 100, 400, 200), "(" + "Record: " + PlayerPrefs.GetInt("CarRecord" + PlayerPrefs.GetInt("Car")).ToString() + " m)", styleButtonCenterSmall);
        }
        if (status == 3)
        {
            GUI.Label(new Rect(screenX * 50 - 350, screenY * 50 - 100, 700, 200), "Uploading Score", styleButtonCenter);
        }

        // Coins and distance are shown in every status.
        GUI.Label(new Rect(screenX * 20 - 525, screenY * 10 + 25, 525, 150), PlayerPrefs.GetInt("Coins").ToString()+" C", styleButtonLeft);
        GUI.Label(new Rect(screenX * 80, screenY * 10 + 25, 525, 150), points.ToString() + " m", styleButtonRight);
    
        GUI.matrix = svMat;
    }
    /// <summary>
    /// Sends the run's distance with the stored UserID and car index. Yielding the URL string only
    /// waits one frame. Status then returns to 2 after five seconds, whatever the request's
    /// outcome.
    /// </summary>
    IEnumerator AddScore()
    {
        string highscore_url = "http://scores.example/insert_record.php?code=YOUR_API_CODE" + "&userid=" + PlayerPrefs.GetInt("UserID") + "&distance=" + points + "&car=" + PlayerPrefs.GetInt("Car");
        new WWW(highscore_url);
        yield return highscore_url;
        yield return new WaitForSeconds(5);
        status = 2;
    }
    /// <summary>
    /// userRecord shows "Loading Scores" until the reply arrives. On error it is cleared and the
    /// address is printed; otherwise it holds the raw response text.
    /// </summary>
    IEnumerator GetScoreUser(int car)
    {
        userRecord = "Loading Scores";
        string address = "http://scores.example/list_record_user.php?car=" + car+"&userid="+PlayerPrefs.GetInt("UserID");
        WWW record = new WWW(address);
        yield return record;
        if (!string.IsNullOrEmpty(record.error))
        {
            userRecord = string.Empty;
            print(address);
        }
        else
        {
            userRecord = record.text;
        }
    }
    /// <summary>
    /// Any non-empty error counts as no connection; a reply without error counts as connected.
    /// </summary>
    public IEnumerator checkConnection()
    {
        WWW test = new WWW("http://scores.example/list_records.php");
        yield return test;
        if (!string.IsNullOrEmpty(test.error))
        {
            internetConnection = 0;
        }
        else
        {
            internetConnection = 1;
        }
    }
}
