using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static scene: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CodeEvents.Tests {
  /// <summary>A code event that counts its runs.</summary>
  public class Probe : Assets.modules.code_events.Events.CodeEvent {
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

    /// <summary>
    /// Adds a component with its serialized fields set (name, value, ...) before Awake, as a scene
    /// file does.
    /// </summary>
    protected static T add<T>(GameObject go, params object[] fields) where T : Component {
      var wasActive = go.activeSelf;
      go.SetActive(false);
      var c = go.AddComponent<T>();
      for (var i = 0; i < fields.Length; i += 2) Engine.set(c, (string) fields[i], fields[i + 1]);
      go.SetActive(wasActive);
      return c;
    }

    protected static T add<T>(params object[] fields) where T : Component => add<T>(new GameObject(typeof(T).Name), fields);

    protected static void frames(int count, float deltaTime = 0.1f) {
      for (var i = 0; i < count; i++) Engine.frame(deltaTime);
    }
  }
}
