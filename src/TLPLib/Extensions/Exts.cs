using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using com.tinylabproductions.TLPLib.Components.Forwarders;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.Reactive;
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.tinylabproductions.TLPLib.Extensions {
  public static class TypeExts {
    /// <summary>Instance fields of the type and of its base classes, private ones included.</summary>
    public static IEnumerable<FieldInfo> getAllFields(this Type type) {
      for (var t = type; t != null; t = t.BaseType)
        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
          yield return f;
    }

    public static bool canBeUnityComponent(this Type type) => type.IsInterface || typeof(Component).IsAssignableFrom(type);
  }

  public static class FieldInfoExts {
    /// <summary>Public or [SerializeField], and not static, readonly or [NonSerialized].</summary>
    public static bool isSerializable(this FieldInfo field) =>
      (field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsStatic && !field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute));
  }

  public static class ComponentExts {}
  public static class TransformExts {}
  public static class CoroutineExts {}

  public static class GameObjectExts {
    public static A EnsureComponent<A>(this GameObject go) where A : Component => go.GetComponent<A>() ?? go.AddComponent<A>();

    public static Option<A> GetComponentOption<A>(this GameObject go) where A : Component {
      var component = go.GetComponent<A>();
      return component ? new Option<A>(component) : Option<A>.None;
    }

    /// <summary>Clicks on this object, through its click forwarder.</summary>
    public static Reactive.IObservable<PointerEventData> uiClick(this GameObject go) => go.EnsureComponent<PointerClickForwarder>().onEvent;
  }

  public static class ArrayExts {
    public static bool nonEmpty<A>(this A[] array) => array.Length != 0;
    public static B[] map<A, B>(this A[] array, Func<A, B> f) => array.Select(f).ToArray();

    /// <summary>One random element; None for an empty array.</summary>
    public static Option<A> random<A>(this A[] array) =>
      array.Length == 0 ? Option<A>.None : new Option<A>(array[UnityEngine.Random.Range(0, array.Length)]);
  }

  public static class CollectionExts {
    public static bool isEmpty<A>(this ICollection<A> collection) => collection.Count == 0;

    public static V getOrUpdate<K, V>(this IDictionary<K, V> dict, K key, Func<V> create) {
      if (!dict.TryGetValue(key, out var value)) dict[key] = value = create();
      return value;
    }

    /// <summary>Endless: every pass goes through the whole list in a new shuffled order.</summary>
    public static IEnumerable<A> shuffleRepeatedly<A>(this IList<A> list, Rng rng) {
      var items = list.ToArray();
      while (items.Length > 0) {
        for (var i = items.Length - 1; i > 0; i--) {
          var j = rng.nextIntInRange(new Data.Range(0, i), out rng);
          (items[i], items[j]) = (items[j], items[i]);
        }
        foreach (var item in items) yield return item;
      }
    }
  }

  public static class VectorExts {
    public static Vector3 withZ(this Vector3 v, float z) => new Vector3(v.x, v.y, z);
  }

  public static class ColorExts {
    public static Color withAlpha(this Color c, float alpha) => new Color(c.r, c.g, c.b, alpha);
  }
}
