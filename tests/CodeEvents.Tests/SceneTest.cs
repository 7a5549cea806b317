using System;
using System.IO;
using System.Reflection;
using Assets.modules.code_events.Events;
using UnityEngine;
using Xunit;

// The engine stand-in is one static scene: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CodeEvents.Tests;

/// <summary>A code event that counts its runs.</summary>
public class Probe : CodeEvent {
  public int count;
  public override void onEvent() => count++;
}

/// <summary>Each test starts from an empty scene; what the engine logs is in log.</summary>
public abstract class SceneTest : IDisposable {
  readonly TextWriter stdout = Console.Out;
  protected readonly StringWriter log = new StringWriter();

  protected SceneTest() {
    Engine.loadEmptyScene();
    Console.SetOut(log);
  }

  public void Dispose() => Console.SetOut(stdout);

  /// <summary>Adds a component, its serialized fields set (name, value, ...) before Awake as a scene does.</summary>
  protected static T add<T>(GameObject go, params object[] fields) where T : Component {
    var wasActive = go.activeSelf;
    go.SetActive(false);
    var c = go.AddComponent<T>();
    for (var i = 0; i < fields.Length; i += 2) Engine.set(c, (string) fields[i], fields[i + 1]);
    go.SetActive(wasActive);
    return c;
  }

  protected static T add<T>(params object[] fields) where T : Component => add<T>(new GameObject(typeof(T).Name), fields);

  protected static CodeEvent[] events(params CodeEvent[] codeEvents) => codeEvents;

  /// <summary>Each coordinate within tolerance (and 0.001) of expected.</summary>
  protected static void near(Vector3 expected, Vector3 actual, Vector3 tolerance = default) {
    var d = actual - expected;
    Assert.True(Math.Abs(d.x) <= tolerance.x + 1e-3 && Math.Abs(d.y) <= tolerance.y + 1e-3 && Math.Abs(d.z) <= tolerance.z + 1e-3,
      $"{actual} is not within {tolerance} of {expected}");
  }

  /// <summary>A serializable value with its fields set (name, value, ...).</summary>
  protected static object serialized(Type type, params object[] fields) {
    var value = Activator.CreateInstance(type, true);
    for (var i = 0; i < fields.Length; i += 2) value = Engine.set(value, (string) fields[i], fields[i + 1]);
    return value;
  }

  /// <summary>An array of T's private nested type, an element per list of fields.</summary>
  protected static Array nestedArray<T>(string typeName, params object[][] elements) {
    var type = typeof(T).GetNestedType(typeName, BindingFlags.NonPublic);
    var array = Array.CreateInstance(type, elements.Length);
    for (var i = 0; i < elements.Length; i++) array.SetValue(serialized(type, elements[i]), i);
    return array;
  }

  protected static void frames(int count, float deltaTime = 0.1f) {
    for (var i = 0; i < count; i++) Engine.frame(deltaTime);
  }
}
