// Stand-in for the Unity engine (version 4 API), written for this project because no registry
// serves Unity. It holds only the members that src/ calls, and runs them plainly: no physics, no
// rendering. Beside them, Engine (levels, frames, prefabs), GUI.drawn/GUI.click, Input.key/Input.tap
// and PlayerPrefs.all are the little that the host and the tests use to drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;

namespace UnityEngine
{
  /// <summary>The scene, the frame loop and the levels: what Unity's player does around the scripts.</summary>
  public static class Engine
  {
    public static readonly List<GameObject> objects = new List<GameObject>();
    public static readonly List<Action> levels = new List<Action>();
    internal static int requested = -1;
    static readonly List<Routine> routines = new List<Routine>();
    static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
    static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
    static int frame;

    class Routine
    {
      public MonoBehaviour owner;
      public IEnumerator body;
      public int frame;
      public float waited;
    }

    public static void Load(int level)
    {
      objects.Clear();
      routines.Clear();
      touching.Clear();
      requested = -1;
      levels[level]();
    }

    /// <summary>Takes an object and its children out of the scene, as a prefab that only Instantiate copies.</summary>
    public static GameObject Prefab(GameObject prefab)
    {
      objects.Remove(prefab);
      foreach (Transform child in prefab.transform.children)
        Prefab(child.gameObject);
      return prefab;
    }

    public static void Frame()
    {
      frame++;
      foreach (MonoBehaviour b in Behaviours().Where(b => !b.started))
      {
        b.started = true;
        Send(b, "Start");
      }
      Contacts();
      foreach (MonoBehaviour b in Behaviours().Where(b => b.started))
        Send(b, "Update");
      foreach (Routine r in routines.ToList())
      {
        if (r.frame == frame || (r.body.Current is WaitForSeconds w && (r.waited += Time.deltaTime) < w.seconds))
          continue;
        r.waited = 0;
        if (!Step(r.body))
          routines.Remove(r);
      }
      GUI.drawn.Clear();
      foreach (MonoBehaviour b in Behaviours().Where(b => b.started))
        Send(b, "OnGUI");
      Input.key = null;
      Input.tap = false;
      // Destroyed objects leave the scene as a prefab does, children and all.
      foreach (GameObject g in objects.Where(g => g.destroyed).ToList())
      {
        g.transform.parent = null;
        Prefab(g);
      }
      routines.RemoveAll(r => !objects.Contains(r.owner.gameObject));
      if (requested >= 0)
        Load(requested);
    }

    internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
    {
      if (Step(body))
        routines.Add(new Routine { owner = owner, body = body, frame = frame });
    }

    static bool Step(IEnumerator body)
    {
      try
      {
        return body.MoveNext();
      }
      catch (Exception e)
      {
        Console.Error.WriteLine(e);
        return false;
      }
    }

    static List<MonoBehaviour> Behaviours()
    {
      return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
    }

    static void Send(MonoBehaviour target, string message, params object[] args)
    {
      if (!messages.TryGetValue((target.GetType(), message), out MethodInfo method))
        messages[(target.GetType(), message)] = method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
      try
      {
        method?.Invoke(target, args);
      }
      catch (TargetInvocationException e)
      {
        Console.Error.WriteLine(e.InnerException);
      }
    }

    /// <summary>Boxes around the positions that start to overlap, one of them with a Rigidbody, get OnCollisionEnter.</summary>
    static void Contacts()
    {
      List<BoxCollider> colliders = objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<BoxCollider>()).Where(c => c != null).ToList();
      var now = new HashSet<(BoxCollider, BoxCollider)>();
      for (int i = 0; i < colliders.Count; i++)
      {
        for (int j = i + 1; j < colliders.Count; j++)
        {
          BoxCollider a = colliders[i], b = colliders[j];
          if ((a.rigidbody == null && b.rigidbody == null) || !Overlap(a, b))
            continue;
          now.Add((a, b));
          if (touching.Contains((a, b)))
            continue;
          Hit(a, b);
          Hit(b, a);
        }
      }
      touching = now;
    }

    static bool Overlap(BoxCollider a, BoxCollider b)
    {
      Vector3 p = a.transform.position, q = b.transform.position;
      // Boxes are axis-aligned around the transform position, ignoring rotation, scale and any
      // collider centre, unlike Unity's physics.
      return Math.Abs(p.x - q.x) * 2 < a.size.x + b.size.x && Math.Abs(p.y - q.y) * 2 < a.size.y + b.size.y && Math.Abs(p.z - q.z) * 2 < a.size.z + b.size.z;
    }

    static void Hit(Component self, Component other)
    {
      var collision = new Collision { transform = other.transform, rigidbody = other.rigidbody };
      foreach (MonoBehaviour b in self.gameObject.components.OfType<MonoBehaviour>().Where(b => b.enabled).ToList())
        Send(b, "OnCollisionEnter", collision);
    }
  }

  public class Object
  {
    public string name;
    internal bool destroyed;

    public static implicit operator bool(Object o)
    {
      // An object counts as false here as soon as Destroy is called, whereas in Unity it stays
      // true until the deferred destruction at the end of the frame.
      return o != null && !o.destroyed;
    }

    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
    {
      // Only a GameObject can be copied here, and any other Object throws InvalidCastException;
      // Unity also instantiates components and returns the copied component.
      GameObject copy = ((GameObject) original).Copy();
      copy.name += "(Clone)";
      copy.transform.position = position;
      copy.transform.eulerAngles = rotation.eulerAngles;
      return copy;
    }

    /// <summary>The object leaves the scene at the end of the frame.</summary>
    public static void Destroy(Object o)
    {
      // Only a flagged GameObject leaves the scene in Frame, so a Component passed here stays
      // attached and running, unlike Unity, which removes that component.
      o.destroyed = true;
    }
  }

  public sealed class GameObject : Object
  {
    public string tag = "Untagged";
    public bool active = true;
    internal readonly List<Component> components = new List<Component>();

    public GameObject(string name)
    {
      this.name = name;
      AddComponent<Transform>();
      Engine.objects.Add(this);
    }

    public Transform transform => (Transform) components[0];
    public Renderer renderer => GetComponent<Renderer>();
    public GUIText guiText => GetComponent<GUIText>();
    public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public T AddComponent<T>() where T : Component, new()
    {
      // Awake and OnEnable are never sent in this engine, whereas Unity calls them as the
      // component is added.
      var component = new T { gameObject = this };
      components.Add(component);
      return component;
    }

    public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);
    public T GetComponent<T>() where T : Component => (T) GetComponent(typeof(T));

    public static GameObject Find(string name) => Engine.objects.Find(g => g.name == name && g.activeInHierarchy);
    public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

    internal GameObject Copy()
    {
      var copy = new GameObject(name) { tag = tag, active = active };
      copy.components.Clear();
      foreach (Component c in components)
        copy.components.Add(c.CopyTo(copy));
      foreach (Transform child in transform.children)
        child.gameObject.Copy().transform.parent = copy.transform;
      return copy;
    }
  }

  public class Component : Object
  {
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public Rigidbody rigidbody => gameObject.GetComponent<Rigidbody>();
    public AudioSource audio => gameObject.GetComponent<AudioSource>();
    public GUIText guiText => gameObject.guiText;
    public Renderer renderer => gameObject.renderer;
    public string tag => gameObject.tag;
    public Component GetComponent(Type type) => gameObject.GetComponent(type);

    internal virtual Component CopyTo(GameObject owner)
    {
      // MemberwiseClone copies fields shallowly, so a reference to another object inside the same
      // original still points at the original here; Unity's Instantiate redirects such references
      // to the matching copies.
      var copy = (Component) MemberwiseClone();
      copy.gameObject = owner;
      return copy;
    }
  }

  public class MonoBehaviour : Component
  {
    public bool enabled = true;
    internal bool started;

    public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    public static void print(object message) => Debug.Log(message);
  }

  public class Transform : Component
  {
    Vector3 angles;
    Transform parentTransform;
    internal List<Transform> children = new List<Transform>();

    /// <summary>
    /// Position is kept per transform and does not follow the parent, unlike Unity, where children
    /// move with their parent.
    /// </summary>
    public Vector3 position { get; set; }
    public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];

    /// <summary>Angles are kept in [0, 360).</summary>
    public Vector3 eulerAngles
    {
      get => angles;
      set => angles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
    }

    public Transform parent
    {
      get => parentTransform;
      set
      {
        parentTransform?.children.Remove(this);
        parentTransform = value;
        value?.children.Add(this);
      }
    }

    /// <summary>Moves along the object's own axes: a y rotation turns (0, 0, 1) into (sin y, 0, cos y).</summary>
    public void Translate(Vector3 move)
    {
      // Only the y angle is applied here, while Unity's Translate in self space uses the full
      // rotation.
      double radians = angles.y * Math.PI / 180;
      float sin = (float) Math.Round(Math.Sin(radians), 6), cos = (float) Math.Round(Math.Cos(radians), 6);
      position = new Vector3(position.x + move.x * cos + move.z * sin, position.y + move.y, position.z - move.x * sin + move.z * cos);
    }

    static float Wrap(float angle) => (angle % 360 + 360) % 360;

    internal override Component CopyTo(GameObject owner)
    {
      var copy = (Transform) base.CopyTo(owner);
      copy.children = new List<Transform>();
      copy.parentTransform = null;
      return copy;
    }
  }

  public class Rigidbody : Component
  {
    public bool isKinematic;
    /// <summary>Recorded, not simulated: the sum of the forces applied.</summary>
    public float explosionForce;

    public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier) => explosionForce += force;
  }

  public class BoxCollider : Component
  {
    public Vector3 size = new Vector3(1, 1, 1);
  }

  public class Renderer : Component
  {
    public Material material = new Material();

    internal override Component CopyTo(GameObject owner)
    {
      var copy = (Renderer) base.CopyTo(owner);
      copy.material = new Material { color = material.color };
      return copy;
    }
  }

  public class Material
  {
    public Color color;
  }

  public class AudioSource : Component
  {
    public bool mute;
  }

  public class GUIText : Component
  {
    public string text = "";
  }

  public class Collision
  {
    public Transform transform;
    public Rigidbody rigidbody;
  }

  public class Texture2D : Object
  {
    public int width, height;

    public Texture2D(int width, int height)
    {
      this.width = width;
      this.height = height;
    }
  }

  public class GUIStyle
  {
  }

  public class WaitForSeconds
  {
    public float seconds;

    public WaitForSeconds(float seconds)
    {
      this.seconds = seconds;
    }
  }

  /// <summary>A real HTTP GET (HttpClient, so http_proxy applies), done when constructed.</summary>
  public class WWW
  {
    public string text;
    public string error;

    public WWW(string url)
    {
      try
      {
        // The request is finished before the constructor returns, unlike Unity's WWW, which
        // downloads in the background while a script yields it or polls isDone.
        using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        HttpResponseMessage response = client.GetAsync(url).Result;
        text = response.Content.ReadAsStringAsync().Result;
        if (!response.IsSuccessStatusCode)
          error = (int) response.StatusCode + " " + response.ReasonPhrase;
      }
      catch (Exception e)
      {
        error = e.GetBaseException().Message;
      }
    }
  }

  public struct Vector3
  {
    public float x, y, z;

    public Vector3(float x, float y, float z)
    {
      this.x = x;
      this.y = y;
      this.z = z;
    }

    public static Vector3 forward => new Vector3(0, 0, 1);
    public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
    public static float Distance(Vector3 a, Vector3 b) => (float) Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", x, y, z);
  }

  public struct Quaternion
  {
    public Vector3 eulerAngles;

    public static Quaternion identity => new Quaternion();
    public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
  }

  public struct Color
  {
    public float r, g, b, a;

    public Color(float r, float g, float b, float a = 1)
    {
      this.r = r;
      this.g = g;
      this.b = b;
      this.a = a;
    }
  }

  public struct Rect
  {
    public float x, y, width, height;

    public Rect(float x, float y, float width, float height)
    {
      this.x = x;
      this.y = y;
      this.width = width;
      this.height = height;
    }
  }

  public struct Matrix4x4
  {
    /// <summary>
    /// Any arguments give a default matrix, so setting GUI.matrix has no effect here, unlike Unity,
    /// where the TRS matrix scales and moves GUI drawing.
    /// </summary>
    public static Matrix4x4 TRS(Vector3 position, Quaternion rotation, Vector3 scale) => new Matrix4x4();
  }

  public struct Touch
  {
    public TouchPhase phase;
  }

  public enum TouchPhase
  {
    Began
  }

  public static class Random
  {
    static readonly System.Random random = new System.Random();

    public static int Range(int min, int max) => random.Next(min, max);
    public static float Range(float min, float max) => min + (max - min) * random.Next((1 << 24) + 1) / (float) (1 << 24);
  }

  public static class Mathf
  {
    public static float Round(float f) => (float) Math.Round(f);
  }

  public static class Time
  {
    public static float timeScale = 1;
    /// <summary>
    /// Every frame lasts a fixed 1/60 s of scaled time here, while Unity's deltaTime is measured
    /// from the real frame time.
    /// </summary>
    public static float deltaTime => timeScale / 60f;
  }

  public static class Screen
  {
    public static int width = 1920, height = 1080;
  }

  /// <summary>Ints kept in PlayerPrefs.txt in the folder where the program runs.</summary>
  public static class PlayerPrefs
  {
    const string file = "PlayerPrefs.txt";
    static SortedDictionary<string, int> prefs;

    public static SortedDictionary<string, int> all
    {
      get
      {
        if (prefs == null)
        {
          prefs = new SortedDictionary<string, int>(StringComparer.Ordinal);
          if (File.Exists(file))
            foreach (string[] pair in File.ReadAllLines(file).Select(l => l.Split('\t')))
              prefs[pair[0]] = int.Parse(pair[1]);
        }
        return prefs;
      }
    }

    public static int GetInt(string key) => all.TryGetValue(key, out int value) ? value : 0;

    public static void SetInt(string key, int value)
    {
      all[key] = value;
      File.WriteAllLines(file, all.Select(p => p.Key + "\t" + p.Value));
    }

    public static void DeleteAll()
    {
      all.Clear();
      File.Delete(file);
    }
  }

  /// <summary>Records what each frame drew; a queued click makes the first Button with that text or texture name return true once.</summary>
  public static class GUI
  {
    public static readonly List<string> drawn = new List<string>();
    public static string click;
    public static Matrix4x4 matrix;

    public static void Label(Rect position, string text, GUIStyle style) => drawn.Add("Label " + text);
    public static void Label(Rect position, Texture2D image, GUIStyle style) => drawn.Add("Label " + image.name);
    public static bool Button(Rect position, Texture2D image, GUIStyle style) => Button(position, image.name, style);

    public static bool Button(Rect position, string text, GUIStyle style)
    {
      drawn.Add("Button " + text);
      if (click != text)
        return false;
      click = null;
      return true;
    }
  }

  /// <summary>Answers what was queued for the next frame.</summary>
  public static class Input
  {
    public static string key;
    public static bool tap;

    public static bool GetKeyDown(string name) => key == name;
    public static int touchCount => tap ? 1 : 0;
    /// <summary>
    /// The index is ignored and every touch reports Began, whereas Unity returns the touch at that
    /// index with its real phase.
    /// </summary>
    public static Touch GetTouch(int index) => new Touch { phase = TouchPhase.Began };
  }

  public static class Application
  {
    /// <summary>At the end of the frame the scene and its coroutines end and the level is built.</summary>
    public static void LoadLevel(int level) => Engine.requested = level;
  }

  public static class AudioListener
  {
    public static bool pause;
  }

  public static class Debug
  {
    public static void Log(object message) => Console.Error.WriteLine(message);
  }
}
