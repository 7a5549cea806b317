// Stand-in for the game engine's object model (not the engine): Object, GameObject, Component,
// Behaviour, MonoBehaviour and Transform, with the engine's message rules. See README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
  /// <summary>
  /// Models engine objects, where a destroyed Object compares equal to null. A GameObject owns its
  /// components, its Transform first. Activation, enabling and coroutine stops go through the
  /// shared Engine lists and its send call, so behaviours get OnEnable and OnDisable as state
  /// changes. Each Transform keeps its parent and a child list, and derives world position,
  /// rotation and scale by composing local values up the parent chain.
  /// </summary>
  public class Object {
    internal bool destroyed;
    string _name = "";
    public virtual string name { get => _name; set => _name = value; }

    /// <summary>A destroyed object counts as null, as in the engine.</summary>
    public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
    public static bool operator ==(Object a, Object b) => a ? b && ReferenceEquals(a, b) : !b;
    public static bool operator !=(Object a, Object b) => !(a == b);
    public override bool Equals(object o) => ReferenceEquals(this, o);
    public override int GetHashCode() => base.GetHashCode();
    public override string ToString() => $"{name} ({GetType().Name})";

    /// <summary>Deferred to the end of the frame.</summary>
    public static void Destroy(Object o) { if (o) Engine.pendingDestroy.Add(o); }

    public static T Instantiate<T>(T original) where T : Object => Engine.instantiate(original, null);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
      Engine.instantiate(original, t => { t.position = position; t.rotation = rotation; });
  }

  public sealed class GameObject : Object {
    internal readonly List<Component> components = new List<Component>();
    internal bool active = true;
    public Transform transform { get; }
    public int layer;
    public string tag = "Untagged";

    public GameObject(string name = "GameObject") {
      this.name = name;
      transform = new Transform { gameObject = this };
      components.Add(transform);
      Engine.objects.Add(this);
    }

    public bool activeSelf => active;
    public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public T AddComponent<T>() where T : Component => (T) AddComponent(typeof(T));
    public Component AddComponent(Type type) {
      foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
        if (!GetComponent(r.type)) AddComponent(r.type);
      var c = Engine.create(type, this);
      if (activeInHierarchy) Engine.activate(c);
      return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault(c => (c as Object));
    public Component GetComponent(Type type) => components.FirstOrDefault(c => c && type.IsInstanceOfType(c));

    public void SetActive(bool value) {
      if (active == value) return;
      var was = activeInHierarchy;
      active = value;
      if (was == activeInHierarchy) return;
      foreach (var go in transform.selfAndActiveChildren()) {
        foreach (var c in go.components.ToArray()) {
          if (value) Engine.activate(c);
          else if (c is MonoBehaviour mb) {
            if (mb.awoken && mb.enabled) Engine.send(mb, "OnDisable");
            mb.StopAllCoroutines();
          }
        }
      }
    }

    /// <summary>Calls the named method, of any visibility, on every MonoBehaviour of this object.</summary>
    public void SendMessage(string methodName, object value = null) {
      foreach (var mb in components.OfType<MonoBehaviour>().ToArray()) Engine.send(mb, methodName, value);
    }
  }

  public class Component : Object {
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }

    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public Component GetComponent(Type type) => gameObject.GetComponent(type);
    /// <summary>
    /// Unity logs an error when the tag is not defined; this stub only compares the strings and
    /// returns false.
    /// </summary>
    public bool CompareTag(string tag) => gameObject.tag == tag;

    public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) {
      result.Clear();
      foreach (var go in transform.selfAndChildren())
        if (includeInactive || go.activeInHierarchy) result.AddRange(go.components.OfType<T>());
    }
  }

  public class Behaviour : Component {
    internal bool _enabled = true;
    public bool enabled {
      get => _enabled;
      set {
        if (_enabled == value) return;
        _enabled = value;
        if (this is MonoBehaviour mb && mb.awoken && gameObject.activeInHierarchy)
          Engine.send(mb, value ? "OnEnable" : "OnDisable");
      }
    }
    public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
  }

  public class MonoBehaviour : Behaviour {
    internal bool awoken, started;

    /// <summary>Runs the routine to its first yield at once; the frame loop resumes it.</summary>
    public Coroutine StartCoroutine(IEnumerator routine) {
      // Unity refuses to start a coroutine on an inactive game object and logs an error; this stub
      // starts and steps it whatever the object's state.
      var c = new Coroutine(this, routine);
      Engine.coroutines.Add(c);
      c.step();
      return c;
    }

    public void StopCoroutine(Coroutine c) { if (c != null) c.done = true; }
    public void StopAllCoroutines() { foreach (var c in Engine.coroutines) if (c.owner == this) c.done = true; }
  }

  public class Transform : Component {
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;
    Transform _parent;
    internal readonly List<Transform> children = new List<Transform>();

    public Transform parent { get => _parent; set => SetParent(value, true); }

    public void SetParent(Transform p, bool worldPositionStays) {
      var (pos, rot, scale) = (position, rotation, lossyScale);
      _parent?.children.Remove(this);
      _parent = p;
      p?.children.Add(this);
      if (!worldPositionStays) return;
      position = pos;
      rotation = rot;
      var ps = p == null ? Vector3.one : p.lossyScale;
      localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
    }

    public Vector3 TransformPoint(Vector3 p) {
      var q = localRotation * Vector3.Scale(localScale, p) + localPosition;
      return parent == null ? q : parent.TransformPoint(q);
    }

    public Vector3 InverseTransformPoint(Vector3 p) {
      var q = Quaternion.Inverse(localRotation) * ((parent == null ? p : parent.InverseTransformPoint(p)) - localPosition);
      return new Vector3(q.x / localScale.x, q.y / localScale.y, q.z / localScale.z);
    }

    public Vector3 position {
      get => parent == null ? localPosition : parent.TransformPoint(localPosition);
      set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
    }

    public Quaternion rotation {
      get => parent == null ? localRotation : parent.rotation * localRotation;
      set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
    }

    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
    public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

    internal IEnumerable<GameObject> selfAndChildren() =>
      new[] { gameObject }.Concat(children.ToArray().SelectMany(c => c.selfAndChildren()));
    internal IEnumerable<GameObject> selfAndActiveChildren() =>
      new[] { gameObject }.Concat(children.ToArray().Where(c => c.gameObject.active).SelectMany(c => c.selfAndActiveChildren()));
  }
}
