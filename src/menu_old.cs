/*
 * Draws a three-page main menu with Unity's immediate-mode GUI and stores the chosen car and
 * graphics settings in PlayerPrefs. The page field decides what OnGUI draws. Page 1 offers play,
 * garage, graphics and help. Page 2 is the garage: Update spins the object named "Car", and the
 * change button cycles the stored "Car" index. Page 3 writes four "graphic ..." flags and returns
 * to page 1. All layout targets a 1920x1080 canvas that is scaled to the real screen.
 */
using UnityEngine;

public class menu_old : MonoBehaviour {
    public int page = 1;
    public Texture2D buttonPlay;
    public Texture2D buttonGraphic;
    public Texture2D buttonLow;
    public Texture2D buttonNormal;
    public Texture2D buttonHigh;
    public Texture2D buttonGarage;
    public Texture2D buttonButton;
    public Texture2D buttonMenu;
    public Texture2D buttonChange;
    public Texture2D helpTexture;
    public Texture2D buttonHelp;
    /// <summary>
    /// Start replaces these values with 19 and 10, so positions such as screenX * 50 come out as
    /// 950 on the 1920-wide canvas.
    /// </summary>
    public float screenX = 1920, screenY = 1080;
    /// <summary>
    /// car is the index of the selected child of "Car". help is 1 while the help image is shown.
    /// </summary>
    public int car, help;
    private Vector3 scale;
    public GUIStyle styleButton;
    public GUIStyle styleButton2;
	
	void Start () {
        // The player script's Pause sets the time scale to 0, and its Menu button then loads this
        // scene, so it is reset to 1 here.
        Time.timeScale = 1;
        car = PlayerPrefs.GetInt("Car");
        page = 1;
        // Each unit is about one hundredth of the canvas: screenX * 50 = 950 is near the
        // horizontal centre, and screenY * 40 = 400 pixels down.
        screenX = 19;
        screenY = 10;
    }
	
	void Update () {
        if (page == 2)
        {
            // Turns the garage car by 30 degrees per second, independent of frame rate.
            float newAngle = GameObject.Find("Car").transform.eulerAngles.y - 30 * Time.deltaTime;
            Vector3 angles = GameObject.Find("Car").transform.eulerAngles;
            angles.y = newAngle;
            GameObject.Find("Car").transform.eulerAngles = angles;
        }
	}

    void OnGUI()
    {
        // Maps the 1920x1080 design canvas to the screen; for example, a 1280x720 screen gives
        // 0.667 on both axes. svMat is restored at the end of OnGUI.
        scale.x = Screen.width / 1920f;
        scale.y = Screen.height / 1080f;
        scale.z = 1;
        Matrix4x4 svMat = GUI.matrix;
       GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, scale);

       Texture2D buttonPng = null;
        GUI.Label(new Rect(screenX * 80, screenY * 10f, buttonButton.width, buttonButton.height), buttonButton, styleButton);
        int total = 0;

        // Averages the stored records of every car child. Keys that were never set read as 0. For
        // example, records of 120, 0 and 45 give 165 / 3 = 55, shown as "55m" with integer
        // division.
        for (int i = 0; i < GameObject.Find("Car").transform.childCount; i++)
        {
            total += PlayerPrefs.GetInt("CarRecord" + i);
        }

        total /= GameObject.Find("Car").transform.childCount;

        GUI.Label(new Rect(screenX * 85, screenY * 17f, screenX * 10, screenY * 10), "" + total + "m", styleButton);
        GUI.Label(new Rect(screenX * 86, screenY * 27f, screenX * 10, screenY * 10), "(Player Score)", styleButton2);

        GUI.Label(new Rect(screenX * 80, screenY * 40, buttonButton.width, buttonButton.height), buttonButton, styleButton);
        // Shows the record of the car whose index is currently stored under "Car".
        GUI.Label(new Rect(screenX * 85, screenY * 47, screenX * 10, screenY * 10), PlayerPrefs.GetInt("CarRecord" + PlayerPrefs.GetInt("Car")).ToString() + "m", styleButton);
        GUI.Label(new Rect(screenX * 86, screenY * 57, screenX * 10, screenY * 10), "(Record)", styleButton2);
        if (page == 1)
        {
            // The help image covers the whole canvas, and a click anywhere on it closes it.
            if (help == 1 && GUI.Button(new Rect(0, 0, 1920, 1100), helpTexture, styleButton))
            {
                help = 0;
            }

            buttonPng = buttonPlay;
            if (GUI.Button(new Rect(screenX * 50 - buttonPng.width / 2, screenY * 10, buttonPng.width, buttonPng.height), buttonPng, styleButton))
            {
                // Loads build index 1, the same scene the player's Normal button reloads.
                Application.LoadLevel(1);
            }

            buttonPng = buttonGarage;
            if (GUI.Button(new Rect(screenX * 50 - buttonPng.width / 2, screenY * 40, buttonPng.width, buttonPng.height), buttonPng, styleButton))
            {
                page = 2;
            }

            buttonPng = buttonGraphic;
            if (GUI.Button(new Rect(screenX * 50 - buttonPng.width / 2, screenY * 70, buttonPng.width, buttonPng.height), buttonPng, styleButton))
            {
                page = 3;
            }

            buttonPng = buttonHelp;
            if (GUI.Button(new Rect(screenX * 7 - buttonPng.width / 2, screenY * 40, buttonPng.width, buttonPng.height), buttonPng, styleButton))
            {
                help = 1;
            }

            // Drawn after the menu buttons, so the help image lies on top of them.
            if (help == 1 && GUI.Button(new Rect(0, 0, 1920, 1100), helpTexture, styleButton))
            {
                help = 0;
            }
        }
        

        if (page == 2)
        {
            // Slides this object down by 0.1 per OnGUI call until y is 3.8 or less. OnGUI can run
            // several times per frame, so the speed depends on the number of GUI events.
            if (transform.position.y > 3.8f)
            {
                Vector3 position = transform.position;
                position.y = transform.position.y - 0.1f;
                transform.position = position;
            }

            buttonPng = buttonMenu;
            if (GUI.Button(new Rect(screenX * 50 - buttonPng.width / 2, screenY * 10, buttonPng.width, buttonPng.height), buttonPng, styleButton))
            {
                page = 1;
            }
            buttonPng = buttonChange;
            if (GUI.Button(new Rect(screenX * 50 - buttonPng.width / 2, screenY * 70, buttonPng.width, buttonPng.height), buttonPng, styleButton))
            {
                // Wraps around the children of "Car": with three children, car goes 0, 1, 2, 0. It
                // is saved at once so the game scene reads the new choice.
                car++;
                if (car > GameObject.Find("Car").transform.childCount - 1)
                {
                    car = 0;
                }
                PlayerPrefs.SetInt("Car", car);
            }
        }
        else
        {
            // On pages 1 and 3, this object moves back up by 0.1 per call until it reaches y
            // 8.023905.
            if (transform.position.y < 8.023905f)
            {
                Vector3 position = transform.position;
                position.y = transform.position.y + 0.1f;
                transform.position = position;
            }
        }
        if (page == 3)
        {
            // Low clears all four flags, Normal sets all but explosions, and High sets all four.
            // The spawners and the player read these flags.
            buttonPng = buttonLow;
            if (GUI.Button(new Rect(screenX * 50 - buttonPng.width / 2, screenY * 10, buttonPng.width, buttonPng.height), buttonPng, styleButton))
            {
                PlayerPrefs.SetInt("graphic explosions", 0);
                PlayerPrefs.SetInt("graphic bushes", 0);
                PlayerPrefs.SetInt("graphic trees", 0);
                PlayerPrefs.SetInt("graphic cornfields", 0);
                page = 1;
            }
            buttonPng = buttonNormal;
            if (GUI.Button(new Rect(screenX * 50 - buttonPng.width / 2, screenY * 40, buttonPng.width, buttonPng.height), buttonPng, styleButton))
            {
                PlayerPrefs.SetInt("graphic explosions", 0);
                PlayerPrefs.SetInt("graphic bushes", 1);
                PlayerPrefs.SetInt("graphic trees", 1);
                PlayerPrefs.SetInt("graphic cornfields", 1);
                page = 1;
            }
            buttonPng = buttonHigh;
            if (GUI.Button(new Rect(screenX * 50 - buttonPng.width / 2, screenY * 70, buttonPng.width, buttonPng.height), buttonPng, styleButton))
            {
                PlayerPrefs.SetInt("graphic explosions", 1);
                PlayerPrefs.SetInt("graphic bushes", 1);
                PlayerPrefs.SetInt("graphic trees", 1);
                PlayerPrefs.SetInt("graphic cornfields", 1);
                page = 1;
            }
        }

        GUI.matrix = svMat;

    }
}
