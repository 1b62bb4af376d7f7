// Does Unity's part instead of the two scene files: builds level 0 (menu) and level 1 (game) with
// the objects, prefabs and inspector values that the scenes would hold (art is blank placeholders),
// registers them for Application.LoadLevel, loads level 0 and reads typed commands from standard
// input. No game rule lives here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Program
{
  /// <summary>
  /// Read by Menu when Engine.Load builds level 0, so it must be set by Register before any load.
  /// </summary>
  static bool old;

  public static void Main(string[] args)
  {
    // The word old anywhere among the arguments switches level 0 to menu_old.
    Register(args.Contains("old"));
    Engine.Load(0);
    // The loop ends at the end of input or on a line that trims to quit, and each command's output
    // is written as soon as it runs.
    for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";)
      Console.Write(Command(line.Trim()));
  }

  /// <summary>Registers both levels; with oldMenu, level 0 has menu_old in place of menu.</summary>
  public static void Register(bool oldMenu)
  {
    // Stored rather than passed on, because Engine.Load later calls Menu as a plain Action without
    // arguments.
    old = oldMenu;
    // Clearing first lets Register run again without appending duplicates, and the add order gives
    // Menu index 0 and Game index 1, the numbers LoadLevel uses.
    Engine.levels.Clear();
    Engine.levels.Add(Menu);
    Engine.levels.Add(Game);
  }

  public static string Command(string line)
  {
    // Splitting into at most two parts keeps spaces in the argument, so "click Online (10C)" gives
    // the argument "Online (10C)"; an empty line gives one empty word and falls to the help text.
    string[] words = line.Split(' ', 2);
    string argument = words.Length > 1 ? words[1] : "";
    var output = new StringBuilder();
    switch (words[0])
    {
      case "frames":
        // A missing or non-numeric count makes int.Parse throw a FormatException that nothing here
        // catches, and a count of zero or less runs no frame.
        for (int i = int.Parse(argument); i > 0; i--)
          Engine.Frame();
        break;
      case "click":
        GUI.click = argument;
        Engine.Frame();
        // GUI.Button sets click back to null when it draws a button with that text or texture
        // name, so a value still set means no button matched during that frame's OnGUI.
        if (GUI.click != null)
          output.AppendLine("no button " + argument);
        // Reset so that an unmatched click cannot fire on a later frame.
        GUI.click = null;
        break;
      case "key":
        // Engine.Frame clears Input.key and Input.tap after OnGUI, so a key or tap is seen for
        // exactly one frame.
        Input.key = argument;
        Engine.Frame();
        break;
      case "tap":
        Input.tap = true;
        Engine.Frame();
        break;
      case "screen":
        // GUI.drawn is cleared only just before OnGUI runs, so it still holds what the last frame
        // drew, and screen reports that frame without running another.
        GUI.drawn.ForEach(d => output.AppendLine(d));
        foreach (GameObject g in Active().Where(g => g.guiText != null))
          output.AppendLine("Text " + g.name + ": " + g.guiText.text);
        break;
      case "prefs":
        foreach (KeyValuePair<string, int> pref in PlayerPrefs.all)
          output.AppendLine(pref.Key + " = " + pref.Value);
        break;
      case "find":
        foreach (Transform t in Active().Where(g => g.name == argument).Select(g => g.transform))
          output.AppendLine(string.Join(" ", new[] { t.gameObject.name, t.tag, t.position.ToString(), t.eulerAngles.ToString() }.Concat(Enumerable.Range(0, t.childCount).Select(t.GetChild).Where(c => c.gameObject.active).Select(c => c.gameObject.name))));
        break;
      case "objects":
        // Ordinal ordering keeps the listing the same from run to run whatever the scene order.
        foreach (IGrouping<string, GameObject> group in Active().GroupBy(g => g.name).OrderBy(g => g.Key, StringComparer.Ordinal))
          output.AppendLine(group.Key + " " + group.Count());
        break;
      default:
        output.AppendLine("commands: frames N, click TEXT, key K, tap, screen, prefs, find NAME, objects, quit");
        break;
    }
    return output.ToString();
  }

  /// <summary>
  /// activeInHierarchy also drops objects whose parent, or any ancestor, is inactive.
  /// </summary>
  static IEnumerable<GameObject> Active() => Engine.objects.Where(g => g.activeInHierarchy);

  static void Menu()
  {
    var camera = new GameObject("Main Camera");
    camera.transform.position = new Vector3(0, 8.023905f, -10);
    // Placeholders gives each Texture2D field of the chosen menu script a blank texture named
    // after that field.
    if (old)
      Placeholders(camera.AddComponent<menu_old>());
    else
      Placeholders(camera.AddComponent<menu>());
    // The menu level holds the same three-model Car as the game level, but without tag, player
    // script, Rigidbody or collider.
    Car();
    new GameObject("ScoreList").AddComponent<GUIText>();
  }

  static void Game()
  {
    // Each Prefab call takes its object out of the scene at once, so these act only as templates
    // that Instantiate copies; the number is the distance behind the car at which destroyObject
    // removes a copy.
    GameObject explosion = Prefab("Explosion", 20);
    GameObject traffic = Prefab("Traffic", 10, "Car");
    car trafficCar = traffic.AddComponent<car>();
    trafficCar.engine = 1;
    trafficCar.explosionPrefab = trafficCar.explosionPrefab2 = trafficCar.explosionPrefab3 = explosion;
    traffic.AddComponent<Rigidbody>();
    traffic.AddComponent<AudioSource>();
    // A 2 by 1 by 4 box: two such boxes overlap along z while their centres are less than (4 + 4)
    // / 2 = 4 apart.
    traffic.AddComponent<BoxCollider>().size = new Vector3(2, 1, 4);
    // Body is created after Traffic has already left the scene, and its constructor puts it into
    // Engine.objects, so it must be taken out separately; otherwise it would stay a live object
    // under the still-active traffic template.
    GameObject body = Engine.Prefab(Child(traffic, "Body"));
    body.AddComponent<Renderer>();
    body.AddComponent<randomColor>();
    GameObject coin = Prefab("Coin", 10, "Coin");
    coin.AddComponent<Coin>();
    coin.AddComponent<BoxCollider>();
    GameObject guardrail = Prefab("Guardrail", 20, "Finish");
    guardrail.AddComponent<BoxCollider>().size = new Vector3(1, 1, 11);
    GameObject bush = Prefab("Bush", 50);
    bush.AddComponent<Renderer>();
    GameObject cornfield = Prefab("Cornfield", 100);
    // Corn is a separate template that the cornfield script holds a reference to, not a child of
    // the cornfield.
    cornfield.AddComponent<corn>().r = Prefab("Corn", 100);

    // The player's car stays in the scene as a live object, unlike the templates above.
    GameObject driver = Car();
    driver.tag = "Player";
    player script = driver.AddComponent<player>();
    script.explosionPrefab = script.explosionPrefab2 = script.explosionPrefab3 = explosion;
    driver.AddComponent<Rigidbody>();
    driver.AddComponent<BoxCollider>().size = new Vector3(2, 1, 4);
    var camera = new GameObject("Main Camera");
    camera.transform.position = new Vector3(0, 8.023905f, -10);
    camera.AddComponent<cameraMovement>();
    new GameObject("CarValues").AddComponent<carValues>();
    GameObject spawner = Spawner("Spawner", 0);
    carSpawner trafficSpawner = spawner.AddComponent<carSpawner>();
    trafficSpawner.carPrefab = traffic;
    trafficSpawner.coinPrefab = coin;
    spawner.AddComponent<spawnerGround>().groundPrefab = Prefab("Ground", 300);
    spawner.AddComponent<spawnerCornfield>().cornPrefab = cornfield;
    GameObject tree = Prefab("Tree", 50);
    // Two bush spawners, both at x 0, differ only in direction, -1 and 1.
    foreach (int direction in new[] { -1, 1 })
    {
      GameObject bushes = Spawner("Bushes", 0);
      bushes.AddComponent<forest>();
      spawnerBushes bushSpawner = bushes.AddComponent<spawnerBushes>();
      bushSpawner.direction = direction;
      bushSpawner.bushPrefab = bush;
      bushSpawner.treePrefab = tree;
    }
    // One guardrail spawner on each side, at x -13 and x 13.
    foreach (int x in new[] { -13, 13 })
      Spawner("Guardrails", x).AddComponent<spawnerGuardrail>().guardrailPrefab = guardrail;
    GameObject fps = new GameObject("FPS");
    fps.AddComponent<GUIText>();
    fps.AddComponent<framesPerSecond>();
  }

  static GameObject Car()
  {
    var car = new GameObject("Car");
    car.AddComponent<activateCar>();
    for (int i = 1; i <= 3; i++)
      Child(car, "Model" + i);
    return car;
  }

  static GameObject Child(GameObject parent, string name)
  {
    var child = new GameObject(name);
    // The parent setter also adds the child to the parent's children list, which Engine.Prefab and
    // GameObject.Copy walk.
    child.transform.parent = parent.transform;
    return child;
  }

  /// <summary>A spawner 100 ahead of the car that spawnerPosition keeps there.</summary>
  static GameObject Spawner(string name, float x)
  {
    var spawner = new GameObject(name);
    spawner.transform.position = new Vector3(x, 0, 100);
    spawner.AddComponent<spawnerPosition>();
    return spawner;
  }

  /// <summary>A prefab that destroyObject removes once it is distance behind the car.</summary>
  static GameObject Prefab(string name, float distance, string tag = "Untagged")
  {
    // The constructor has already put the object into Engine.objects before the tag is set, so
    // Engine.Prefab has to take it back out.
    GameObject prefab = Engine.Prefab(new GameObject(name) { tag = tag });
    prefab.AddComponent<destroyObject>().distance = distance;
    return prefab;
  }

  /// <summary>Blank placeholder textures, named after the fields that Unity's inspector would fill.</summary>
  static void Placeholders(MonoBehaviour script)
  {
    // GetFields without binding flags returns only public fields, so only public Texture2D fields
    // are filled; GUI then records their buttons and labels by field name, which is the text a
    // click command must give.
    foreach (FieldInfo field in script.GetType().GetFields().Where(f => f.FieldType == typeof(Texture2D)))
      field.SetValue(script, new Texture2D(256, 128) { name = field.Name });
  }
}
