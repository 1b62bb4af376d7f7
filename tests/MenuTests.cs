/*
 * Tests for the start menu that reset PlayerPrefs, load level 0 through Play.Menu and then check
 * three things: the screen text returned by Play.Do, the PlayerPrefs values the scripts write, and
 * objects found by name. PlayerPrefs and HttpClient.DefaultProxy are process-wide, so each test
 * starts from Play.Menu to clear what earlier tests left. Tests that need scores start a
 * ScoreServer first and pass its proxy in, which lets the menu's web requests reach the stub.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
  /// <summary>
  /// Reads the four prefs in a fixed order (explosions, bushes, trees, cornfields), so expected
  /// arrays compare by position: { 0, 1, 1, 1 } means only explosions are off.
  /// </summary>
  static int[] Graphics() => new[] { "graphic explosions", "graphic bushes", "graphic trees", "graphic cornfields" }.Select(PlayerPrefs.GetInt).ToArray();

  [Fact]
  public void FirstLaunchSetsGraphicsHighAndShowsCoinsAndRecord()
  {
    // The prefs are set after the wipe and leave "first start" unset, so the first-launch branch
    // runs while coins and the car 0 record are still shown.
    string screen = Play.Menu(null, false, ("Coins", 7), ("CarRecord0", 42));
    Assert.Equal(new[] { 1, 1, 1, 1 }, Graphics());
    Assert.Equal(1, PlayerPrefs.GetInt("first start"));
    Assert.Contains("Label 7 C", screen);
    Assert.Contains("Label 42 m", screen);
  }

  [Fact]
  public void StartLoadsTheGame()
  {
    Play.Menu();
    Play.Do("click Start", "frames 1");
    Assert.Equal("Player", Play.Car.tag);
    Assert.NotNull(Play.Player);
  }

  [Fact]
  public void HelpShowsItsTextureUntilClicked()
  {
    Play.Menu();
    Assert.Contains("Button helpTexture", Play.Do("click Help", "frames 1", "screen"));
    Assert.DoesNotContain("helpTexture", Play.Do("click helpTexture", "frames 1", "screen"));
  }

  [Fact]
  public void GarageTurnsTheCarLowersTheCameraAndChangeWraps()
  {
    Play.Menu();
    Play.Do("click Garage", "frames 30");
    // After 30 frames of the garage animation, the car's yaw is expected in the 300 to 359 degree
    // range.
    Assert.InRange(Play.Car.transform.eulerAngles.y, 300, 359);
    Assert.True(GameObject.Find("Main Camera").transform.position.y < 8);
    // Starting from car 0, three Change clicks give 1, 2 and then wrap to 0, and only child
    // "Model" + (car + 1) is active, for example car 2 shows Model3.
    foreach (int car in new[] { 1, 2, 0 })
    {
      Play.Do("click Change", "frames 1");
      Assert.Equal(car, PlayerPrefs.GetInt("Car"));
      Assert.Equal("Model" + (car + 1), Play.ActiveModel());
    }
  }

  [Fact]
  public void GraphicButtonsSetTheFourPrefsWhichLaterLaunchesKeep()
  {
    Play.Menu();
    Assert.Equal(new[] { 0, 1, 1, 1 }, Click("Medium"));
    Assert.Equal(new[] { 1, 1, 1, 1 }, Click("High"));
    Assert.Equal(new[] { 0, 0, 0, 0 }, Click("Low"));
    Assert.Contains("Button Start", Play.Do("frames 1", "screen"));
    // Reloads level 0 without Play.Menu, so the prefs survive and the first-launch defaults must
    // not overwrite the Low choice.
    Engine.Load(0);
    Play.Do("frames 1");
    Assert.Equal(new[] { 0, 0, 0, 0 }, Graphics());
  }

  static int[] Click(string button)
  {
    // Opens the graphic page and then picks a level on it.
    Play.Do("click Graphic", "click " + button);
    return Graphics();
  }

  [Fact]
  public void NewInstallGetsAUserIdFromTheServer()
  {
    using var server = new ScoreServer();
    Play.Menu(server.proxy);
    Assert.Equal(1, PlayerPrefs.GetInt("UserID"));
  }

  [Fact]
  public void RecordsListTheCarsScoresNextWrapsAndMenuRestoresTheCar()
  {
    using var server = new ScoreServer();
    // Seeds the server before the menu loads: user 1 with 512 on car 0 and user 5 with 300 on car
    // 2.
    server.Get("insert_record.php?userid=1&distance=512&car=0");
    server.Get("insert_record.php?userid=5&distance=300&car=2");
    Play.Menu(server.proxy, false, ("Car", 2), ("CarRecord2", 7));
    GameObject.Find("ScoreList").guiText.text = "old list";
    string screen = Play.Do("click Records", "frames 2", "screen");
    Assert.Contains("Label Player5: 300 m\n", screen);
    Assert.Contains("Label 'Player1'", screen);
    Assert.Contains("Label 0 m", screen);
    // Next moves from car 2 and wraps to car 0, which shows that car's 512 entry.
    screen = Play.Do("click Next", "frames 2", "screen");
    Assert.Equal(0, PlayerPrefs.GetInt("Car"));
    Assert.Contains("Label Player1: 512 m\n", screen);
    Assert.Contains("Label 512 m", screen);
    Play.Do("click Menu");
    // Leaving Records restores the car that was selected before browsing, here 2.
    Assert.Equal(2, PlayerPrefs.GetInt("Car"));
    Assert.Equal("", GameObject.Find("ScoreList").guiText.text);
  }

  [Fact]
  public void RecordsWithTheServerDownAreGreyAndRetry()
  {
    // Play.Menu without a server gives no reachable score host, so the menu shows the retry label.
    Assert.Contains("Label (No connection. Click for new try!)", Play.Menu());
    Play.Do("click Records", "frames 1");
    Assert.Equal(1, GameObject.Find("Main Camera").GetComponent<menu>().page);
    using var server = new ScoreServer();
    // The proxy is set directly instead of through Play.Menu, so the level is not reloaded and
    // only the click retries the request.
    System.Net.Http.HttpClient.DefaultProxy = server.proxy;
    Assert.DoesNotContain("No connection", Play.Do("click Records", "frames 1", "screen"));
    // Removing the server after a successful load is expected to leave the Records page up.
    System.Net.Http.HttpClient.DefaultProxy = new System.Net.WebProxy();
    Assert.Contains("Button Menu", Play.Do("click Records", "frames 1", "screen"));
  }

  [Fact]
  public void OldMenuShowsAverageAndCarRecordAndItsButtonsWork()
  {
    // The old menu's average divides the sum by three cars: (30 + 90 + 0) / 3 = 40, with the unset
    // car 2 record counted as 0. The 90m is the record of the selected car 1.
    string screen = Play.Menu(null, true, ("CarRecord0", 30), ("CarRecord1", 90), ("Car", 1));
    Assert.Contains("Label 40m", screen);
    Assert.Contains("Label 90m", screen);
    Play.Do("click buttonGarage", "click buttonChange");
    Assert.Equal(2, PlayerPrefs.GetInt("Car"));
    Play.Do("click buttonMenu", "click buttonGraphic", "click buttonLow");
    Assert.Equal(0, PlayerPrefs.GetInt("graphic bushes"));
    Assert.Contains("Button helpTexture", Play.Do("click buttonHelp", "frames 1", "screen"));
    Play.Do("click helpTexture", "click buttonPlay", "frames 1");
    Assert.NotNull(Play.Player);
  }
}
