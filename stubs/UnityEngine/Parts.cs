// Stand-in for the game engine's parts (not the engine): camera, renderer, animator, 2D bodies and
// colliders with no simulation, particles, the device, logging, gizmos, UnityEvent, UI and the
// inspector attributes. See README.md.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  public class Camera : Behaviour {
    public float orthographicSize = 5, aspect = 16f / 9, nearClipPlane = 0.3f;
    public float farClipPlane = 1000;
    public static Camera current { get; internal set; }
    public static Camera main =>
      Engine.objects.Where(o => o.activeInHierarchy && o.tag == "MainCamera")
        .SelectMany(o => o.components.OfType<Camera>()).FirstOrDefault(c => c.enabled);

    /// <summary>Looks along +z, unrotated and orthographic.</summary>
    internal bool sees(Vector3 p) {
      var d = p - transform.position;
      return Math.Abs(d.x) <= orthographicSize * aspect && Math.Abs(d.y) <= orthographicSize
        && d.z >= nearClipPlane && d.z <= farClipPlane;
    }
  }

  public class Renderer : Component {
    public bool enabled = true;
  }

  public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

  public class AnimatorControllerParameter {
    public string name;
    public AnimatorControllerParameterType type;
    public float defaultFloat;
    public int defaultInt;
    public bool defaultBool;
  }

  public class Animator : Behaviour {
    readonly Dictionary<string, float> values = new Dictionary<string, float>();
    AnimatorControllerParameter[] _parameters = new AnimatorControllerParameter[0];
    /// <summary>The controller's parameters, handed in by the host; the values start at their defaults.</summary>
    public AnimatorControllerParameter[] parameters { get => _parameters; set { _parameters = value; Rebind(); } }

    public void SetBool(string name, bool value) => values[name] = value ? 1 : 0;
    public bool GetBool(string name) => GetFloat(name) != 0;
    public void SetFloat(string name, float value) => values[name] = value;
    public float GetFloat(string name) => values.TryGetValue(name, out var v) ? v : 0;
    public void SetInteger(string name, int value) => values[name] = value;
    public int GetInteger(string name) => (int) GetFloat(name);
    public void SetTrigger(string name) => values[name] = 1;

    /// <summary>Resets every value to its parameter's default.</summary>
    public void Rebind() {
      values.Clear();
      foreach (var p in parameters)
        values[p.name] = p.type == AnimatorControllerParameterType.Float ? p.defaultFloat
          : p.type == AnimatorControllerParameterType.Int ? p.defaultInt : p.defaultBool ? 1 : 0;
    }
  }

  public enum RigidbodyType2D { Dynamic, Kinematic, Static }
  public enum ForceMode2D { Force, Impulse }

  /// <summary>No simulation: velocity changes only through the calls below; a Static body's stays zero.</summary>
  public class Rigidbody2D : Component {
    Vector2 _velocity;
    public Vector2 velocity {
      get => bodyType == RigidbodyType2D.Static ? Vector2.zero : _velocity;
      set { if (bodyType != RigidbodyType2D.Static) _velocity = value; }
    }
    public RigidbodyType2D bodyType;
    public float mass = 1;

    /// <summary>Forces move only Dynamic bodies.</summary>
    public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) {
      if (bodyType == RigidbodyType2D.Dynamic) velocity += force * ((mode == ForceMode2D.Force ? Time.fixedDeltaTime : 1) / mass);
    }

    public bool IsTouchingLayers(int layerMask = -1) {
      var own = gameObject.components.OfType<Collider2D>().Where(c => c.enabled).ToArray();
      return Engine.objects.Where(o => o != gameObject && o.activeInHierarchy && (1 << o.layer & layerMask) != 0)
        .SelectMany(o => o.components.OfType<Collider2D>())
        .Any(c => c.enabled && own.Any(m => m.overlaps(c)));
    }
  }

  public class Collider : Component {
    public bool enabled = true;
  }

  public class Collider2D : Behaviour {
    /// <summary>A unit box at the transform, its x and y sizes from the lossy scale, with no depth (2D).</summary>
    public Bounds bounds => new Bounds(transform.position, new Vector3(transform.lossyScale.x, transform.lossyScale.y, 0));

    /// <summary>Two 2D colliders touch when they overlap in x and y, whatever their z.</summary>
    internal bool overlaps(Collider2D o) {
      Bounds a = bounds, b = o.bounds;
      return a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y;
    }
  }

  /// <summary>Made by the host from the other collider.</summary>
  public class Collision2D {
    public Collision2D(Collider2D other) { collider = other; }
    public Collider2D collider { get; }
    public GameObject gameObject => collider.gameObject;
  }

  public class ParticleSystem : Component {
    public bool isPlaying { get; private set; }
    float gravityModifierMultiplier;
    /// <summary>Play and Stop act on the child systems too.</summary>
    public void Play() => setPlaying(true);
    public void Stop() => setPlaying(false);
    void setPlaying(bool playing) {
      foreach (var s in transform.selfAndChildren().SelectMany(o => o.components.OfType<ParticleSystem>())) s.isPlaying = playing;
    }
    public MainModule main => new MainModule(this);

    public struct MainModule {
      readonly ParticleSystem system;
      internal MainModule(ParticleSystem system) { this.system = system; }
      public float gravityModifierMultiplier {
        get => system.gravityModifierMultiplier;
        set => system.gravityModifierMultiplier = value;
      }
    }
  }

  /// <summary>A device stand-in: logs that it vibrated and counts it.</summary>
  public static class Handheld {
    public static int vibrations { get; private set; }
    public static void Vibrate() {
      vibrations++;
      Debug.Log("Device vibrated");
    }
  }

  public static class Application {
    /// <summary>Play mode; the host may set it to act as the editor.</summary>
    public static bool isPlaying { get; set; } = true;
  }

  public static class Debug {
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    public static void LogError(object message) => Console.WriteLine("Error: " + message);
  }

  /// <summary>The editor's renderer: prints what it draws.</summary>
  public static class Gizmos {
    public static void DrawWireCube(Vector3 center, Vector3 size) => Console.WriteLine($"Gizmos.DrawWireCube {center} {size}");
  }

  [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute {}
  public sealed class HideInInspector : Attribute {}
  public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) {} }
  public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) {} }

  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  public sealed class RequireComponent : Attribute {
    public readonly Type type;
    public RequireComponent(Type type) { this.type = type; }
  }
}

namespace UnityEngine.Serialization {
  public sealed class FormerlySerializedAs : Attribute { public FormerlySerializedAs(string oldName) {} }
}

namespace UnityEngine.Events {
  /// <summary>Not marked serializable: a scene that sets none leaves the field null.</summary>
  public class UnityEvent {
    readonly List<Action> listeners = new List<Action>();
    public void AddListener(Action call) => listeners.Add(call);
    public void Invoke() { foreach (var l in listeners.ToArray()) l(); }
  }
}

namespace UnityEngine.UI {
  public class Image : Behaviour {
    public Color color = Color.white;
    public float fillAmount = 1;
  }
}

namespace UnityEngine.EventSystems {
  public class PointerEventData {}
  /// <summary>The host delivers a UI click by calling OnPointerClick on the object's handler.</summary>
  public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
}
