/*
 * Helpers that drive the host engine from tests. Menu wipes and seeds PlayerPrefs, sets the
 * process-wide HTTP proxy, registers the old or new menu and loads level 0. Do then passes each
 * command string to Program.Command and joins the outputs in order. ScoreServer starts a Python
 * stub on a free port and reads that port from its first output line. Test parallelization is
 * disabled because prefs, proxy and scene are shared globals.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays through the host: loads its levels, types its commands and reads what the scripts computed.</summary>
static class Play
{
  /// <summary>A fresh install (but for the given prefs) that has run level 0 for two frames.</summary>
  public static string Menu(IWebProxy server = null, bool old = false, params (string key, int value)[] prefs)
  {
    // Wipes first so that prefs from earlier tests cannot leak into this one.
    PlayerPrefs.DeleteAll();
    foreach ((string key, int value) in prefs)
      PlayerPrefs.SetInt(key, value);
    // Always replaces the proxy, so one left by a previous test is never reused.
    HttpClient.DefaultProxy = server ?? new WebProxy();
    // The menu variant has to be registered before the level loads.
    Program.Register(old);
    Engine.Load(0);
    return Do("frames 2", "screen");
  }

  public static void Game()
  {
    Menu();
    Do("click Start", "frames 1");
  }

  public static string Do(params string[] commands) => string.Concat(commands.Select(Program.Command));

  public static GameObject Car => GameObject.Find("Car");
  public static player Player => Car.GetComponent<player>();
  public static carSpawner Spawner => GameObject.Find("Spawner").GetComponent<carSpawner>();
  public static int Count(string name) => Engine.objects.Count(g => g.name == name);

  public static string ActiveModel()
  {
    Transform car = Car.transform;
    // Single throws unless exactly one child of the car is active.
    return Enumerable.Range(0, car.childCount).Select(car.GetChild).Single(c => c.gameObject.active).gameObject.name;
  }

  public static GameObject Put(GameObject prefab, float x, float z, float angle = 0)
  {
    return (GameObject) UnityEngine.Object.Instantiate(prefab, new Vector3(x, 0.4f, z), Quaternion.Euler(0, angle, 0));
  }

  /// <summary>Runs the car into a guardrail.</summary>
  public static void Crash()
  {
    Vector3 car = Car.transform.position;
    // Spawns a guardrail at the car's own x and z, so the next frame collides with it.
    Put(GameObject.Find("Guardrails").GetComponent<spawnerGuardrail>().guardrailPrefab, car.x, car.z);
    Do("frames 1");
  }
}

/// <summary>stubs/scores.py on a free port, which the game reaches as its proxy.</summary>
sealed class ScoreServer : IDisposable
{
  readonly Process process;
  public readonly WebProxy proxy;

  public ScoreServer()
  {
    string folder = AppContext.BaseDirectory;
    // Walks up parent folders from the build output until the stub script is found.
    while (!File.Exists(Path.Combine(folder, "stubs", "scores.py")))
      folder = Path.GetDirectoryName(folder);
    // Port argument 0 lets the stub pick a free port.
    process = Process.Start(new ProcessStartInfo("python3", Path.Combine(folder, "stubs", "scores.py") + " 0") { RedirectStandardOutput = true });
    // Blocks until the stub prints its first line, then uses the last space-separated word as the
    // proxy's host and port.
    proxy = new WebProxy("http://" + process.StandardOutput.ReadLine().Split(' ').Last());
  }

  public string Get(string page)
  {
    using var client = new HttpClient(new HttpClientHandler { Proxy = proxy });
    // The host name is reached only through the proxy, and .Result blocks until the reply arrives.
    return client.GetStringAsync("http://scores.example/" + page).Result;
  }

  public void Dispose()
  {
    // Waits after Kill so the process has ended before the next test starts.
    process.Kill();
    process.WaitForExit();
  }
}
