/*
 * xUnit facts that set up a level through Play, advance it with the host's text commands and then
 * check positions, angles, PlayerPrefs values, object counts and drawn GUI lines. Time is counted
 * in frames: at the engine's fixed deltaTime of 1/60 s with timeScale 1, 60 frames make one
 * second. Several tests write fields or positions directly between commands to stage a crash, a
 * coin pickup or a blocked lane. The online tests point HttpClient.DefaultProxy at a ScoreServer,
 * and PlayerPrefs values persist in a file between calls.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
  [Fact]
  public void CarDrivesAtItsSpeedTurnsOnKeyOrTapAndKeepsItsRecord()
  {
    Play.Game();
    Play.Do("frames 59");
    Vector3 before = Play.Car.transform.position;
    Play.Do("frames 1");
    Vector3 after = Play.Car.transform.position;
    // One frame moves the car 10/60, about 0.167, so its speed is 10 units per second, compared to
    // three decimals.
    Assert.Equal(10f / 60, Vector3.Distance(before, after), 3);
    // eulerAngles wraps into [0, 360), so a small turn towards negative yaw reads as 349 to 350.
    Assert.InRange(Play.Car.transform.eulerAngles.y, 349, 350);
    Assert.Equal(Mathf.Round(after.z), Play.Player.points);
    // The stored record may trail the points by one, so both values are accepted.
    Assert.InRange(PlayerPrefs.GetInt("CarRecord0"), Play.Player.points - 1, Play.Player.points);
    Play.Do("key a");
    Assert.Equal(1, Play.Player.direction);
    Play.Do("frames 40");
    // Turning back across zero makes the wrapped angle jump from about 350 to just above 0, here
    // 10 to 11.
    Assert.InRange(Play.Car.transform.eulerAngles.y, 10, 11);
    Play.Do("tap");
    Assert.Equal(0, Play.Player.direction);
  }

  [Fact]
  public void NearCoinIsTakenAndCoinsSpin()
  {
    Play.Game();
    Vector3 car = Play.Car.transform.position;
    GameObject near = Play.Put(Play.Spawner.coinPrefab, car.x, car.z + 2);
    GameObject far = Play.Put(Play.Spawner.coinPrefab, car.x + 10, car.z + 50);
    Play.Do("frames 60");
    Assert.Equal(1, PlayerPrefs.GetInt("Coins"));
    Assert.DoesNotContain(near, Engine.objects);
    // A precision of 0 rounds both values, so the far coin must have turned 60 degrees, give or
    // take half a degree, in 60 frames: one degree a frame.
    Assert.Equal(60, far.transform.eulerAngles.y, 0);
  }

  [Fact]
  public void HittingTrafficExplodesEndsTheGameAndStopsTimeAfterHalfASecond()
  {
    Play.Game();
    Vector3 car = Play.Car.transform.position;
    // Three ahead, the 4-long boxes overlap in the first frame, since 3 * 2 = 6 is less than 4 +
    // 4.
    Play.Put(Play.Spawner.carPrefab, car.x, car.z + 3, 180);
    Play.Do("frames 1");
    Assert.Equal(2, Play.Player.status);
    Assert.Equal(2, Play.Count("Explosion(Clone)"));
    Play.Do("frames 20");
    // After 21 frames (0.35 s) time still runs; after 41 (about 0.68 s) it has stopped.
    Assert.Equal(1, Time.timeScale);
    Play.Do("frames 20");
    Assert.Equal(0, Time.timeScale);
  }

  [Fact]
  public void HittingAGuardrailEndsTheGameWithoutExplosionsWhenTheyAreOff()
  {
    Play.Game();
    PlayerPrefs.SetInt("graphic explosions", 0);
    Play.Crash();
    Assert.Equal(2, Play.Player.status);
    Assert.Equal(0, Play.Count("Explosion(Clone)"));
  }

  [Fact]
  public void GameOverShowsTheRecordAndNormalOrMenuLeave()
  {
    Play.Game();
    Play.Do("frames 60");
    Play.Crash();
    Assert.Contains("Label (Record: " + PlayerPrefs.GetInt("CarRecord0") + " m)", Play.Do("screen"));
    player first = Play.Player;
    Play.Do("click Normal", "frames 1");
    Assert.NotSame(first, Play.Player);
    Assert.Equal(1, Play.Player.status);
    Play.Crash();
    Play.Do("click Menu", "frames 1");
    Assert.NotNull(GameObject.Find("Main Camera").GetComponent<menu>());
  }

  [Fact]
  public void GameOverOnlineNeedsAConnectionAndTenCoins()
  {
    Play.Game();
    Play.Crash();
    Assert.Contains("Label (No connection. Click for new try!)", Play.Do("click Online", "screen"));
    using var server = new ScoreServer();
    System.Net.Http.HttpClient.DefaultProxy = server.proxy;
    Play.Do("click Online", "frames 1");
    PlayerPrefs.SetInt("Coins", 9);
    Assert.Contains("Label (Not enough Coins)", Play.Do("click Online (10C)", "screen"));
    Assert.Equal(9, PlayerPrefs.GetInt("Coins"));
    Assert.Equal(0, PlayerPrefs.GetInt("isOnline"));
  }

  [Fact]
  public void OnlineRunCostsTenCoinsAndUploadsItsDistance()
  {
    using var server = new ScoreServer();
    Play.Menu(server.proxy, false, ("Coins", 12));
    Play.Do("click Start", "frames 60");
    Play.Crash();
    Play.Do("frames 1", "click Online", "frames 1");
    Assert.Equal(2, PlayerPrefs.GetInt("Coins"));
    Assert.Contains("Label Online", Play.Do("frames 30", "screen"));
    Play.Crash();
    Assert.Contains("Label Uploading Score", Play.Do("screen"));
    Assert.Equal(Play.Player.points.ToString(), server.Get("list_record_user.php?car=0&userid=" + PlayerPrefs.GetInt("UserID")));
    // 301 frames is just over five seconds.
    Play.Do("frames 301");
    Assert.Equal(2, Play.Player.status);
  }

  [Fact]
  public void TrafficSpawnsInTheFiveLanes()
  {
    Play.Game();
    GameObject.Find("CarValues").GetComponent<carValues>().enabled = false;
    Play.Spawner.spawnRate = 1000;
    Play.Do("frames 60");
    GameObject[] traffic = GameObject.FindGameObjectsWithTag("Car");
    Assert.NotEmpty(traffic);
    Assert.All(traffic, t => Assert.Contains(t.transform.position.x, new[] { -10f, -5, 0, 5, 10 }));
  }

  [Fact]
  public void TrafficDrivesInItsColourStopsWithoutEngineAndCrashesOnce()
  {
    Play.Game();
    Play.Spawner.enabled = false;
    float z = Play.Car.transform.position.z + 50;
    car one = Play.Put(Play.Spawner.carPrefab, 10, z, 180).GetComponent<car>();
    Play.Do("frames 2");
    // Two frames take 2/60 = 1/30 of a second, so the car moves speed / 30 towards lower z.
    Assert.Equal(z - one.speed / 30, one.transform.position.z, 2);
    Assert.Equal(one.color, one.transform.GetChild(0).renderer.material.color);
    car other = Play.Put(Play.Spawner.carPrefab, -10, z, 180).GetComponent<car>();
    Play.Do("frames 1");
    other.transform.position = one.transform.position;
    Play.Do("frames 1");
    Assert.Equal(0, one.engine);
    Assert.Equal(1, other.crashed);
    Assert.Equal(2, Play.Count("Explosion(Clone)"));
    z = one.transform.position.z;
    // Moving apart for a frame ends the contact, so moving back starts a new OnCollisionEnter; the
    // unchanged z and the same two explosions show the second hit changes nothing.
    other.transform.position = new Vector3(-10, 0.4f, z);
    Play.Do("frames 1");
    other.transform.position = one.transform.position;
    Play.Do("frames 1");
    Assert.Equal(z, one.transform.position.z);
    Assert.Equal(2, Play.Count("Explosion(Clone)"));
  }

  [Fact]
  public void CoinTouchingTrafficAddsACoin()
  {
    Play.Game();
    Play.Spawner.enabled = false;
    GameObject traffic = Play.Put(Play.Spawner.carPrefab, 10, Play.Car.transform.position.z + 50, 180);
    traffic.GetComponent<car>().engine = 0;
    // The coin is placed on the stopped traffic car, whose Rigidbody lets the two boxes report a
    // contact.
    Play.Put(Play.Spawner.coinPrefab, 10, traffic.transform.position.z);
    Play.Do("frames 1");
    Assert.Equal(1, PlayerPrefs.GetInt("Coins"));
  }

  [Fact]
  public void SpawnerChecksOncePerUnitAndSkipsBlockedLanes()
  {
    Play.Game();
    GameObject.Find("CarValues").GetComponent<carValues>().enabled = false;
    Play.Player.speed = 0;
    Play.Spawner.spawnRate = 1000;
    int traffic = Play.Count("Traffic(Clone)");
    // With the player's speed at 0 the car only moves through Drive: half a unit spawns nothing,
    // ten units spawns one car.
    Assert.Equal(traffic, Drive(0.5f));
    Assert.Equal(traffic + 1, Drive(10));
    foreach (int lane in new[] { -10, -5, 0, 5, 10 })
      Play.Put(Play.Spawner.carPrefab, lane, Play.Spawner.transform.position.z + 1.5f - 6, 180).GetComponent<car>().engine = 0;
    // Plus six is the five placed cars and one spawned one; ten more units adds another.
    Assert.Equal(traffic + 6, Drive(1.5f));
    Assert.Equal(traffic + 7, Drive(10));
  }

  static int Drive(float distance)
  {
    Vector3 car = Play.Car.transform.position;
    Play.Car.transform.position = new Vector3(car.x, car.y, car.z + distance);
    Play.Do("frames 1");
    return Play.Count("Traffic(Clone)");
  }

  [Fact]
  public void CarValuesRaiseTheSpawnRateWithDistanceAndSetThePlayersSpeeds()
  {
    Play.Game();
    // The spawn rate starts at 42 and is expected to reach 50 once the car is at z 300.
    Assert.Equal(42, Play.Spawner.spawnRate);
    Play.Car.transform.position = new Vector3(0, 0, 300);
    carValues values = GameObject.Find("CarValues").GetComponent<carValues>();
    values.speed = 20;
    values.speedRotation = 60;
    Play.Do("frames 2");
    Assert.Equal(50, Play.Spawner.spawnRate);
    Assert.Equal(20, Play.Player.speed);
    Assert.Equal(60, Play.Player.speedRotation);
  }

  [Fact]
  public void SceneryFollowsTheGraphicsAndFallsAwayBehind()
  {
    Play.Game();
    Play.Spawner.enabled = false;
    foreach (GameObject traffic in GameObject.FindGameObjectsWithTag("Car"))
      Object.Destroy(traffic);
    Play.Player.direction = 2;
    // 900 frames is fifteen seconds of driving.
    Play.Do("frames 900");
    Assert.Equal(new[] { 1, 1, 1, 1 }, Graphics());
    foreach (string name in new[] { "Ground", "Guardrail", "Bush", "Tree", "Cornfield", "Corn" })
      Assert.NotEqual(0, Play.Count(name + "(Clone)"));
    float z = Play.Car.transform.position.z;
    Assert.Equal(z + 100, GameObject.Find("Spawner").transform.position.z, 3);
    // Guardrails carry the Finish tag and are removed 20 behind the car, while Ground, removed
    // only 300 behind, must still be found lower than that.
    Assert.All(GameObject.FindGameObjectsWithTag("Finish"), g => Assert.True(g.transform.position.z >= z - 20));
    Assert.Contains(Engine.objects, g => g.name == "Ground(Clone)" && g.transform.position.z < z - 20);

    Play.Menu();
    Play.Do("click Graphic", "click Low", "click Start", "frames 300");
    Assert.Equal(new[] { 0, 0, 0, 0 }, Graphics());
    Assert.Equal(0, new[] { "Bush", "Tree", "Cornfield", "Corn" }.Sum(name => Play.Count(name + "(Clone)")));
  }

  static int[] Graphics() => new[] { Play.Player.gExplosions, Play.Player.gBushes, Play.Player.gTrees, Play.Player.gCornfields };

  [Fact]
  public void CameraFollowsTheCar()
  {
    Play.Game();
    Play.Do("frames 60");
    Vector3 car = Play.Car.transform.position, camera = GameObject.Find("Main Camera").transform.position;
    // The camera follows at a quarter of the car's x and 10 behind it in z.
    Assert.Equal(car.x / 4, camera.x, 3);
    Assert.Equal(car.z - 10, camera.z, 3);
  }

  [Fact]
  public void ChosenCarModelIsShown()
  {
    Play.Menu(null, false, ("Car", 1));
    Play.Do("click Start", "frames 1");
    // A Car value of 1 is expected to show the second model, Model2.
    Assert.Equal("Model2", Play.ActiveModel());
  }

  [Fact]
  public void FramesPerSecondShowInItsText()
  {
    Play.Game();
    // With every frame exactly 1/60 s, the counter should read 60.00 after 31 frames.
    Assert.Contains("Text FPS: 60.00", Play.Do("frames 31", "screen"));
  }
}
