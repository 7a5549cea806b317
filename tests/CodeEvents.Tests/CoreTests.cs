using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Assets.modules.code_events.Events;
using Assets.modules.code_events.Triggers;
using com.tinylabproductions.TLPLib.Logger;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using Object = UnityEngine.Object;

namespace CodeEvents.Tests;

public class CoreTests : SceneTest {
  /// <summary>Log messages: each logs its name when run.</summary>
  static CodeEvent[] messages(GameObject go, params string[] names) =>
    names.Select(n => (CodeEvent) add<LogMessage>(go, "Message", n)).ToArray();

  /// <summary>
  /// Counts log lines whose message sits between the level tag's closing bracket and the opening of
  /// the context, as in "[WARN] careful (context: ...)"; the names passed in are plain words, so
  /// none needs regex escaping.
  /// </summary>
  int count(string message) => Regex.Matches(log.ToString(), $@"\] {message} \(").Count;

  /// <summary>
  /// A single listener, so a test counts Invoke calls through the captured variable.
  /// </summary>
  static UnityEvent unityEvent(Action a) {
    var e = new UnityEvent();
    e.AddListener(a);
    return e;
  }

  [Fact]
  public void unityEventOnStartRunsEventsOrWarns() {
    var go = new GameObject();
    var hits = 0;
    // The first component has both targets set; the second, on 'bare', has none and is there to
    // produce the warning checked below.
    add<UnityEventOnStart>(go, "codeEvent", messages(go, "ran"), "unityEvent", unityEvent(() => hits++));
    add<UnityEventOnStart>(new GameObject("bare"));
    // Nothing has run at creation; after two frames each target is expected to have run exactly
    // once.
    Assert.Equal(0, count("ran"));
    frames(2);
    Assert.Equal((1, 1), (count("ran"), hits));
    Assert.Contains("Warning: [WARN] UnityEventOnStart events are not set on game object 'bare'!", log.ToString());
  }

  [Fact]
  public void eventBlockRunsInOrder() {
    var go = new GameObject();
    add<EventBlock>(go, "events", messages(go, "one", "two", "three")).onEvent();
    // (?s) lets . cross line breaks, so the pattern checks that the three log lines appear in that
    // order.
    Assert.Matches("(?s)one.*two.*three", log.ToString());
  }

  [Fact]
  public void skipXEventsSwallowsFirstCalls() {
    var go = new GameObject();
    var skip = add<CodeEventSkipXEvents>(go, "codeEvents", messages(go, "passed"), "skipEvents", 2);
    // With skipEvents 2, the first two of five calls are swallowed and the other three pass.
    for (var i = 0; i < 5; i++) skip.onEvent();
    Assert.Equal(3, count("passed"));
  }

  [Fact]
  public void ifObjectsAliveChecksLiveObjects() {
    var go = new GameObject();
    var target = new GameObject("target");
    CodeEvent[] checks = {
      add<CodeEventIfObjectAlive>(go, "codeEvents", messages(go, "single"), "objectToCheck", target),
      add<CodeEventIfObjectsAlive>(go, "codeEvents", messages(go, "all"), "objectsToCheck", new Object[] { target, go }),
      add<CodeEventIfObjectsAlive>(go, "codeEvents", messages(go, "any"), "objectsToCheck", new Object[] { target, go }, "mode", 1)
    };
    foreach (var c in checks) c.onEvent();
    // Before this, each of the three checks has passed once.
    Object.Destroy(target);
    frames(1);
    foreach (var c in checks) c.onEvent();
    // With target gone, single and all now fail, while any (mode 1) still passes through go,
    // giving 1, 1 and 2.
    Assert.Equal((1, 1, 2), (count("single"), count("all"), count("any")));
  }

  [Fact]
  public void runnablesAndUnityEventsRun() {
    var go = new GameObject();
    var runnable = add<UnityEventRunnable>(go, "codeEvents", messages(go, "run"));
    // Runs once directly and once through CodeEventRunRunnable, so run is logged twice.
    runnable.runEvents();
    add<CodeEventRunRunnable>(go, "runnable", runnable).onEvent();
    var hits = 0;
    add<CodeEventToUnityEvent>(go, "unityEvent", unityEvent(() => hits++)).onEvent();
    Assert.Equal((2, 1), (count("run"), hits));
  }

  [Fact]
  public void doReferenceEventRunsEnabledEventsWithId() {
    var go = new GameObject();
    add<ReferenceEvent>(go, "codeEvents", messages(go, "A"), "ID", "door");
    // Disabled, so it is expected not to run even though its ID matches.
    add<ReferenceEvent>(go, "codeEvents", messages(go, "B"), "ID", "door").enabled = false;
    add<ReferenceEvent>(go, "codeEvents", messages(go, "C"), "ID", "other");
    add<DoReferenceEvent>(go, "ID", "door").onEvent();
    // No event has this ID, which should log the not-found message checked below.
    add<DoReferenceEvent>(go, "ID", "none").onEvent();
    Assert.Equal((1, 0, 0), (count("A"), count("B"), count("C")));
    Assert.Contains("Could not find any events with ID [none]", log.ToString());
  }

  [Fact]
  public void logMessageLogsAtItsLevel() {
    var go = new GameObject("logger");
    add<LogMessage>(go, "Message", "careful", "Level", Log.Level.WARN).onEvent();
    add<LogMessage>(go, "Message", "chatter", "Level", Log.Level.VERBOSE).onEvent();
    // Debug.LogWarning prefixes "Warning: ", followed by the logger's level tag and a context
    // naming the object and component.
    Assert.Contains("Warning: [WARN] careful (context: logger (LogMessage))", log.ToString());
    // The verbose message is expected to be left out of the log entirely.
    Assert.DoesNotContain("chatter", log.ToString());
  }

  [Fact]
  public void enableDisableSetsWhatTheyName() {
    var go = new GameObject();
    var target = new GameObject("target");
    var registered = add<ReferenceEvent>(target, "ID", "probe");
    var collider = target.AddComponent<Collider>();
    var collider2D = target.AddComponent<Collider2D>();
    // Without Enabled set, each of these three disables its target.
    add<EnableDisableBehaviour>(go, "Behaviour", registered).onEvent();
    add<EnableDisableCollider>(go, "Collider", collider).onEvent();
    add<EnableDisableCollider2D>(go, "Collider", collider2D).onEvent();
    Assert.Equal((false, false, false), (registered.enabled, collider.enabled, collider2D.enabled));
    // A disabled ReferenceEvent is expected to drop out of the lookup by ID, and to come back once
    // re-enabled.
    Assert.Empty(ReferenceEvent.eventsByID("probe"));
    add<EnableDisableBehaviour>(go, "Behaviour", registered, "Enabled", true).onEvent();
    Assert.Single(ReferenceEvent.eventsByID("probe"));
    // Deactivating the whole target object is expected to remove it from the lookup again.
    add<EnableDisableGameObject>(go, "_gameObject", target).onEvent();
    Assert.False(target.activeSelf);
    Assert.Empty(ReferenceEvent.eventsByID("probe"));
  }

  [Fact]
  public void destroyGoDestroysAtFrameEndAndRunsOnDestroyEvent() {
    var go = new GameObject();
    var target = new GameObject("target");
    // The probe messages live on go, so they survive target's destruction and can still log.
    add<OnDestroyEvent>(target, "codeEvents", messages(go, "gone"));
    add<CodeEventDestroyGO>(go, "objectToDestroy", target).onEvent();
    // Destroy is deferred, so target still counts as alive and its OnDestroy event has not run
    // until a frame passes.
    Assert.True(target);
    Assert.Equal(0, count("gone"));
    frames(1);
    Assert.False(target);
    Assert.Equal(1, count("gone"));
  }

  [Fact]
  public void setNullParentKeepsWorldPositionAndDestroysTarget() {
    var parent = new GameObject("parent");
    parent.transform.position = new Vector3(1, 2, 0);
    parent.transform.localScale = new Vector3(2, 2, 2);
    var child = new GameObject("child");
    // Without keeping world position, localPosition (1, 0, 0) under a parent at (1, 2, 0) with
    // scale 2 lands at world x = 1 + 2 × 1 = 3.
    child.transform.SetParent(parent.transform, false);
    child.transform.localPosition = new Vector3(1, 0, 0);
    add<CodeEventSetNullParent>(parent, "target", child.transform, "destroyTargetWhenThisGetsDestroyed", true).onEvent();
    Assert.Null(child.transform.parent);
    // Unparenting keeps the world position, so x is still 3.
    Assert.Equal(3, child.transform.position.x, 4);
    // With destroyTargetWhenThisGetsDestroyed set, destroying parent, which holds the component,
    // is expected to destroy child after the frame.
    Object.Destroy(parent);
    frames(1);
    Assert.False(child);
  }

  /// <summary>
  /// Builds a serialized instance of a private type nested in TransformSetterBase, found by name
  /// through reflection, from field name and value pairs.
  /// </summary>
  static object nested(string type, params object[] fields) =>
    serialized(typeof(TransformSetterBase).GetNestedType(type, BindingFlags.NonPublic), fields);

  /// <summary>
  /// A constant value: the either holds b, a Vector3Value that can be marked relative.
  /// </summary>
  static object constant(Vector3 v, bool relative = false) =>
    nested("UnityEitherTransformValueVector3Value", "b", nested("Vector3Value", "_value", v, "_isRelative", relative));

  /// <summary>
  /// Sets _isA so the either reads from transform t instead, in local or world space.
  /// </summary>
  static object from(Transform t, bool local) =>
    nested("UnityEitherTransformValueVector3Value", "_isA", true, "a", nested("TransformValue", "target", t, "isLocal", local));

  [Fact]
  public void transformSettersUnderTransformedParent() {
    var parent = new GameObject("parent").transform;
    // The parent is at (10, 0, 0) with scale 2 and turned 90° about z, so every world value
    // differs from its local one.
    parent.position = new Vector3(10, 0, 0);
    parent.localScale = new Vector3(2, 2, 2);
    parent.eulerAngles = new Vector3(0, 0, 90);
    var t = new GameObject("t").transform;
    t.SetParent(parent, false);
    var source = new GameObject("source").transform;
    source.position = new Vector3(1, 2, 3);
    // Parenting with world position kept leaves source at world (1, 2, 3); the local scale set
    // next does not move it but makes its world scale 2 × 3 = 6.
    source.SetParent(parent, true);
    source.localScale = new Vector3(3, 3, 3);
    void run<T>(object value) where T : TransformSetterBase => add<T>(t.gameObject, "target", t, "value", value).onEvent();

    run<TransformSetWorldPosition>(constant(new Vector3(1, 1, 0)));
    near(new Vector3(1, 1, 0), t.position);
    var before = t.localPosition;
    run<TransformSetLocalPosition>(constant(new Vector3(1, 0, 0), relative: true));
    near(before + new Vector3(1, 0, 0), t.localPosition);
    run<TransformSetWorldPosition>(from(source, local: false));
    near(new Vector3(1, 2, 3), t.position);
    run<TransformSetLocalPosition>(from(source, local: true));
    near(source.localPosition, t.localPosition);
    run<TransformSetWorldRotation>(constant(new Vector3(0, 0, 30)));
    // World 30° under a parent at 90° gives local 30 − 90 = −60, read back as 300.
    Assert.Equal(300, t.localEulerAngles.z, 2);
    run<TransformSetLocalRotation>(constant(new Vector3(0, 0, 45)));
    // Local 45° under the 90° parent gives world 90 + 45 = 135°.
    Assert.Equal(135, t.eulerAngles.z, 2);
    run<TransformSetScale>(from(source, local: false));
    // Source's world scale of 6 is expected in t's localScale.
    Assert.Equal(6, t.localScale.x, 4);
    add<CodeEventSetLocalPosition>(t.gameObject, "target", t, "localPosition", new Vector3(0, 1, 0)).onEvent();
    // Local (0, 1, 0) is scaled to (0, 2, 0), turned 90° about z to (−2, 0, 0) and moved by the
    // parent's (10, 0, 0), giving (8, 0, 0).
    near(new Vector3(8, 0, 0), t.position);
  }

  [Fact]
  public void resetFillsComponentFieldsFromOwnObject() {
    var go = new GameObject();
    var body = go.AddComponent<Rigidbody2D>();
    var otherSystem = new GameObject().AddComponent<ParticleSystem>();
    var setVelocity = add<SetBodyVelocity>(go, "velocity", new Vector2(1, 2));
    var startStop = add<ParticleSystemStartStop>(go, "ParticleSystem", otherSystem);
    // The stub's SendMessage calls Reset, of any visibility, on each MonoBehaviour on go.
    go.SendMessage("Reset");
    setVelocity.onEvent();
    // The velocity (1, 2) is applied to the body on go, so y reads 2.
    Assert.Equal(2, body.velocity.y);
    // go has no ParticleSystem of its own, and the reference set from another object is expected
    // to stay.
    Assert.Same(otherSystem, startStop.ParticleSystem);
  }
}
