/*
 * Runs the main menu. OnGUI lays out controls on a 1920x1080 virtual canvas scaled to the screen,
 * and the integer page picks the view: 1 main, 2 garage, 3 graphics presets, 6 records. Update and
 * OnGUI nudge this object's height toward a per-page target and spin the Car in the garage.
 * Coroutines query a score server to set the connection flag, the user ID, the score list and the
 * user's record that OnGUI displays, while choices persist in PlayerPrefs.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class menu : MonoBehaviour
{
  public int page;
  public float screenX;
  public float screenY;
  public int car;
  /// <summary>
  /// Holds the user's record text; the value "Loading Scores" replaces the whole menu with a
  /// connecting label.
  /// </summary>
  public string userRecord;
  public int help;
  /// <summary>
  /// Set to 1 to request fresh scores; OnGUI clears it after starting the requests.
  /// </summary>
  public int loadScores;
  /// <summary>
  /// Car choice saved on entering the records page and restored when leaving it.
  /// </summary>
  public int carNumber;
  public string scores;
  /// <summary>
  /// Becomes 1 once a server request succeeds; only checkConnection sets it back to 0.
  /// </summary>
  public int internetConnection;
  private Vector3 scale;
  public GUIStyle styleButtonCenter;
  public GUIStyle styleButtonLeft;
  public GUIStyle styleButtonRight;
  public GUIStyle styleButtonCenterSmall;
  public GUIStyle styleButtonCenterGrey;
  public GUIStyle styleScorelistBackground;
  public GUIStyle styleButton;
  public Texture2D helpTexture;
  public Texture2D scorelistBackground;

  public menu()
  {
    page = 1;
    screenX = 1920;
    screenY = 1080;
  }
  
  public virtual void Start()
  {
    // Both coroutines run at once and either can set internetConnection.
    StartCoroutine(checkConnection());
    StartCoroutine(SetUserID());
    Time.timeScale = 1;
    car = PlayerPrefs.GetInt("Car");
    page = 1;
    // Layout unit: with screenX 19, screenX * 50 - 350 = 600, so a 700-wide control spans 600 to
    // 1300 around 950.
    screenX = 19;
    screenY = 10;
    // An unset key reads 0, so the first launch turns all graphics options on and marks itself
    // done.
    if (PlayerPrefs.GetInt("first start") == 0)
    {
      PlayerPrefs.SetInt("graphic explosions", 1);
      PlayerPrefs.SetInt("graphic bushes", 1);
      PlayerPrefs.SetInt("graphic trees", 1);
      PlayerPrefs.SetInt("graphic cornfields", 1);
      PlayerPrefs.SetInt("first start", 1);
    }
  }
  
  public virtual void Update()
  {
    if (page == 2)
    {
      // In the garage the Car turns at 30 degrees per second.
      float newAngle = (GameObject.Find("Car").transform.eulerAngles.y - (30 * Time.deltaTime));
      Vector3 angles = GameObject.Find("Car").transform.eulerAngles;
      angles.y = newAngle;
      GameObject.Find("Car").transform.eulerAngles = angles;
    }
    if (page == 2)
    {
      // Lowers by a fixed 0.1 per frame, not per second, until below 3.8.
      if (transform.position.y > 3.8f)
      {
        float newY = (transform.position.y - 0.1f);
        Vector3 position = transform.position;
        position.y = newY;
        transform.position = position;
      }
    }
    if (page == 6)
    {
      // On the records page OnGUI also lowers this object toward 1.
      if (transform.position.y > 4.5f)
      {
        float newY = (transform.position.y - 0.1f);
        Vector3 position = transform.position;
        position.y = newY;
        transform.position = position;
      }
    }
  }
  
  public virtual void OnGUI()
  {
    // A 960x540 screen gives scale 0.5, so the virtual canvas fits exactly.
    scale.x = Screen.width / 1920f;
    scale.y = Screen.height / 1080f;
    scale.z = 1f;
    // The saved matrix is restored at the end so later GUI drawing is unaffected.
    Matrix4x4 matrix = GUI.matrix;
    GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, scale);
    if (userRecord == "Loading Scores")
    {
      GUI.Label(new Rect(screenX * 50 - 350, screenY * 50 - 100, 700, 200), "Connecting ...", styleButtonCenter);
    }
    else
    {
      // Saved coin total on the left, the current car's saved record on the right.
      GUI.Label(new Rect(screenX * 20 - 525, screenY * 10 + 25, 525, 150), PlayerPrefs.GetInt("Coins").ToString () + " C", styleButtonLeft);
      GUI.Label(new Rect(screenX * 80, screenY * 10 + 25, 525, 150), PlayerPrefs.GetInt("CarRecord" + PlayerPrefs.GetInt("Car")).ToString () +  " m", styleButtonRight);
      GUI.Label(new Rect(screenX * 80, screenY * 50 - 75, 525, 150), userRecord +  " m", styleButtonRight);
      if (page == 1)
      {
        if (help == 1)
        {
          if (GUI.Button(new Rect(0, 0, 1920, 1100), helpTexture, styleButton))
          {
            help = 0;
          }
        }
        if (GUI.Button(new Rect(screenX * 50 - 350, screenY * 10, 700, 200), "Start", styleButtonCenter))
        {
          // Leaves the menu for scene index 1.
          Application.LoadLevel(1);
        }
        if (internetConnection == 1)
        {
          if (GUI.Button(new Rect(screenX * 50 - 350, screenY * 50 - 100, 700, 200), "Records", styleButtonCenter))
          {
            loadScores = 1;
            // Remembers the selection because Next on the records page overwrites the saved Car.
            carNumber = PlayerPrefs.GetInt("Car");
            page = 6;
          }
        }
        else
        {
          if (GUI.Button(new Rect(screenX * 50 - 350, screenY * 50 - 100, 700, 200), "Records", styleButtonCenterGrey))
          {
            // Retries the check; the button turns active once it succeeds.
            StartCoroutine(checkConnection());
          }
          GUI.Label(new Rect(screenX * 50 - 200, screenY * 50, 400, 200), "(No connection. Click for new try!)", styleButtonCenterSmall);
        }
        if (GUI.Button(new Rect(screenX * 50 - 350, screenY * 90 - 200, 700, 200), "Garage", styleButtonCenter))
        {
          page = 2;
        }
        if (GUI.Button(new Rect(screenX * 20 - 525, screenY * 90 - 175, 525, 150), "Help", styleButtonLeft))
        {
          help = 1;
        }
        if (GUI.Button(new Rect(screenX * 80, screenY * 90 - 175, 525, 150), "Graphic", styleButtonRight))
        {
          page = 3;
        }
        // Drawn again after the buttons so the help image sits above them.
        if (help == 1)
        {
          if (GUI.Button(new Rect(0, 0, 1920, 1100), helpTexture, styleButton))
          {
            help = 0;
          }
        }
      }
      if (page == 2)
      {
        if (GUI.Button(new Rect(screenX * 50 - 350, screenY * 10, 700, 200), "Menu", styleButtonCenter))
        {
          page = 1;
        }
        if (GUI.Button(new Rect(screenX * 50 - 350, screenY * 90 - 200, 700, 200), "Change", styleButtonCenter))
        {
          car++;
          // Wraps over the Car's children: with three children car goes 0, 1, 2, 0.
          if (car > GameObject.Find("Car").transform.childCount - 1)
          {
            car = 0;
          }
          // Saving it lets activateCar show the matching model.
          PlayerPrefs.SetInt("Car", car);
        }
      }
      else
      {
        // Applies on every page except the garage; OnGUI runs once per GUI event, so this may step
        // several times a frame.
        if (transform.position.y < 8.023905f)
        {
          float newY = (transform.position.y + 0.1f);
          Vector3 position = transform.position;
          position.y = newY;
          transform.position = position;
        }
      }
      if (page == 3)
      {
        // Low turns all four options off, Medium turns off only explosions, High turns all on.
        if (GUI.Button(new Rect(screenX * 50 - 350, screenY * 10, 700, 200), "Low", styleButtonCenter))
        {
          PlayerPrefs.SetInt("graphic explosions", 0);
          PlayerPrefs.SetInt("graphic bushes", 0);
          PlayerPrefs.SetInt("graphic trees", 0);
          PlayerPrefs.SetInt("graphic cornfields", 0);
          page = 1;
        }
        if (GUI.Button(new Rect(screenX * 50 - 350, screenY * 50 - 100, 700, 200), "Medium", styleButtonCenter))
        {
          PlayerPrefs.SetInt("graphic explosions", 0);
          PlayerPrefs.SetInt("graphic bushes", 1);
          PlayerPrefs.SetInt("graphic trees", 1);
          PlayerPrefs.SetInt("graphic cornfields", 1);
          page = 1;
        }
        if (GUI.Button(new Rect(screenX * 50 - 350, screenY * 90 - 200, 700, 200), "High", styleButtonCenter))
        {
          PlayerPrefs.SetInt("graphic explosions", 1);
          PlayerPrefs.SetInt("graphic bushes", 1);
          PlayerPrefs.SetInt("graphic trees", 1);
          PlayerPrefs.SetInt("graphic cornfields", 1);
          page = 1;
        }
      }
      if (page == 6)
      {
        // Shows the raw server reply, or "Loading Scores" while waiting or after a failed request.
        GUI.Label(new Rect(screenX * 50 - 350, screenY * 25 + 100, 700, 600), scores, styleScorelistBackground);
        GUI.Label(new Rect(screenX * 50 - 350, screenY * 10, 700, 200), "Records", styleButtonCenter);
        GUI.Label(new Rect(screenX * 50 - 200, screenY * 10 + 100, 400, 200), "'Player" + PlayerPrefs.GetInt("UserID") + "'", styleButtonCenterSmall);
        if (loadScores == 1)
        {
          // Both requests use car, which starts as the saved choice and advances with Next.
          StartCoroutine(GetScores(car));
          StartCoroutine(GetScoreUser(car));
          loadScores = 0;
        }
        if (transform.position.y > 1)
        {
          float newY = (transform.position.y - 0.1f);
          Vector3 position = transform.position;
          position.y = newY;
          transform.position = position;
        }
        if (GUI.Button(new Rect(screenX * 80, screenY * 90 - 175, 525, 150), "Next", styleButtonRight))
        {
          car++;
          if (car > GameObject.Find("Car").transform.childCount - 1)
          {
            car = 0;
          }
          PlayerPrefs.SetInt("Car", car);
          loadScores = 1;
        }
        if (GUI.Button(new Rect(screenX * 20 - 525, screenY * 90 - 175, 525, 150), "Menu", styleButtonLeft))
        {
          page = 1;
          // Restores the selection held before entering records and empties the ScoreList text.
          PlayerPrefs.SetInt("Car", carNumber);
          GameObject.Find("ScoreList").guiText.text = String.Empty;
        }
      }
    }
    GUI.matrix = matrix;
  }
  
  public virtual IEnumerator SetUserID()
  {
    // An unset ID reads 0; the server's reply is parsed as the new ID, and int.Parse throws if it
    // is not an integer.
    if (PlayerPrefs.GetInt("UserID") == 0)
    {
      WWW userid = new WWW("http://scores.example/insert_user.php?code=YOUR_USER_CODE");
      yield return userid;
      if (String.IsNullOrEmpty(userid.error))
      {
        PlayerPrefs.SetInt("UserID", int.Parse(userid.text));
      }
    }
    // This request can only raise internetConnection to 1, never clear it.
    WWW test = new WWW("http://scores.example/insert_user.php");
    yield return test;
    if (String.IsNullOrEmpty(test.error))
    {
      internetConnection = 1;
    }
  }
  
  public virtual IEnumerator GetScores(int car)
  {
    scores = "Loading Scores";
    WWW hs_get = new WWW("http://scores.example/list_records.php?car=" + car);
    yield return hs_get;
    // On failure scores keeps its loading text and the error is only logged.
    if (String.IsNullOrEmpty(hs_get.error))
    {
      scores = hs_get.text;
    }
    else
    {
      print("There was an error getting the high score: " + hs_get.error);
    }
  }
  
  public virtual IEnumerator GetScoreUser(int car)
  {
    // Setting this to "Loading Scores" switches OnGUI to the connecting screen until the reply
    // arrives; on failure it is cleared so the page's buttons come back.
    userRecord = "Loading Scores";
    // Asks for the user's record on the given car under the saved UserID.
    WWW record = new WWW("http://scores.example/list_record_user.php?car=" + car + "&userid=" + PlayerPrefs.GetInt("UserID"));
    yield return record;
    if (String.IsNullOrEmpty(record.error))
    {
      userRecord = record.text;
    }
    else
    {
      userRecord = String.Empty;
      print("There was an error getting the high score: " + record.error);
    }
  }
  
  public virtual IEnumerator checkConnection()
  {
    WWW test = new WWW("http://scores.example/list_records.php");
    yield return test;
    // Unlike SetUserID, a failure here sets the flag back to 0, greying the Records button.
    if (String.IsNullOrEmpty(test.error))
    {
      internetConnection = 1;
    }
    else
    {
      internetConnection = 0;
    }
  }
}
