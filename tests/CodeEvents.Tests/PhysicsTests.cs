/*
 * Checks spawning, rigidbody force and velocity, and collision and trigger code events in an empty
 * scene. Prefabs carry SpawnedCopies, which records each clone in a static list as it wakes. The
 * constructor clears that list, so each test reads only its own spawn counts, positions and order.
 * Components get their serialized fields through add before Awake, and nested values come from
 * serialized or nestedArray. Engine messages go in through SendMessage or by stepping frames.
 * Velocity checks work from one 0.02 s physics step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.modules.code_events.Events;
using Assets.modules.code_events.EventsGameObject;
using Assets.modules.code_events.Triggers;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.unity_serialization;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace CodeEvents.Tests;

/// <summary>Put on a prefab: lists its spawned copies in order.</summary>
public class SpawnedCopies : MonoBehaviour {
  /// <summary>
  /// The list is static, so clones of every prefab land in one list in the order they wake. It
  /// outlives each test instance, which is why the constructor clears it and why tests must run one
  /// at a time.
  /// </summary>
  internal static readonly List<GameObject> copies = new();

  void Awake() {
    // The prefab object also carries this component and wakes when it is created. Only objects
    // whose names end in "(Clone)", the suffix Unity gives instantiated copies, are recorded.
    if (name.EndsWith("(Clone)")) copies.Add(gameObject);
  }
}

public class PhysicsTests : SceneTest {
  static List<GameObject> copies => SpawnedCopies.copies;

  /// <summary>
  /// xUnit builds a new instance for every test, so this clear runs before each one and keeps
  /// earlier tests' copies out of its counts.
  /// </summary>
  public PhysicsTests() => copies.Clear();

  static GameObject objectAt(float x, float y) {
    var go = new GameObject();
    go.transform.position = new Vector3(x, y, 0);
    return go;
  }

  static GameObject prefab(string name) => new GameObject(name).AddComponent<SpawnedCopies>().gameObject;

  /// <summary>
  /// Clone names keep the prefab name in front, so copies of "x", "x", "y" give "xxy".
  /// </summary>
  static string firstLetters(IEnumerable<GameObject> objects) => string.Concat(objects.Select(go => go.name[0]));

  /// <summary>
  /// Builds an option value with _isSome true and _value set, the shape a serialized Some takes.
  /// </summary>
  static object some<TOption>(object value) => serialized(typeof(TOption), "_isSome", true, "_value", value);

  [Fact]
  public void spawnFillsAreaWithScaledRotatedChildren() {
    var spawner = objectAt(5, 5);
    // A 90° turn about z, so the copies' z angle shows whether inheritRotation took effect.
    spawner.transform.eulerAngles = new Vector3(0, 0, 90);
    // countToSpawnTo 0 is below countToSpawnFrom 20, and after OnValidate both bounds are 20,
    // which pins the count. inArea (1, 2) acts as half-extents around the spawner.
    var spawn = add<Assets.modules.code_events.Events.Spawn>(spawner, "toSpawn", prefab("copy"),
      "countToSpawnFrom", 20u, "countToSpawnTo", 0u, "scaleSpawnedObject", true, "scaleTo", 3f,
      "inheritRotation", true, "inObject", true, "inArea", some<UnityOptionVector3>(new Vector3(1, 2, 0)));
    spawner.SendMessage("OnValidate"); // Raises the upper count to 20.
    spawn.onEvent();
    Assert.Equal(20, copies.Count);
    foreach (var copy in copies.Select(go => go.transform)) {
      // Tolerance (1, 2) accepts any point within ±1 in x and ±2 in y of (5, 5).
      near(new Vector2(5, 5), copy.position, new Vector2(1, 2));
      Assert.Same(spawner.transform, copy.parent);
      Assert.Equal(3, copy.localScale.x);
      Assert.Equal(90, copy.eulerAngles.z, 2);
    }
    // At least one copy off x = 5 shows the copies are spread through the area, not all placed at
    // the spawner.
    Assert.Contains(copies, copy => copy.transform.position.x != 5);
    spawner.SendMessage("OnDrawGizmosSelected");
    // The gizmo box sits at the spawner with full size (2, 4), twice the area's half-extents.
    Assert.Contains("DrawWireCube (5.00, 5.00, 0.00) (2.00, 4.00, 0.00)", log.ToString());
  }

  [Fact]
  public void randomSpawnsPickOnePrefab() {
    var randomSpawn = add<RandomSpawn>("toSpawn", new[] { prefab("x"), prefab("y") }, "counToSpawnFrom", 2, "counToSpawnTo", 3);
    var randomSpawnSpecific = add<RandomSpawnSpecific>("objects", nestedArray<RandomSpawnSpecific>("SpecifiedObject",
      ["toSpawn", new[] { prefab("z") }, "counToSpawnFrom", 1, "counToSpawnTo", 1],
      ["toSpawn", new[] { prefab("w") }, "counToSpawnFrom", 3, "counToSpawnTo", 4]));
    var outcomes = new HashSet<string>();
    // Sixty runs per event make it very likely that every possible outcome turns up.
    for (var i = 0; i < 60; i++) {
      foreach (var spawn in new CodeEvent[] { randomSpawn, randomSpawnSpecific }) {
        spawn.onEvent();
        outcomes.Add(firstLetters(copies));
        copies.Clear();
      }
    }
    // Exactly these seven outcomes: each run uses one prefab or entry for all its copies, both
    // count bounds are reached, and the 1..1 entry gives a single z.
    Assert.Equal(new[] { "www", "wwww", "xx", "xxx", "yy", "yyy", "z" }, outcomes.Order());
  }

  [Fact]
  public void randomSpawnOnlyOnceReshufflesPool() {
    // Two spawn points, at x = 1 and x = 2. Each event spawns one copy per point, so 15 events
    // give 30 copies.
    var spawnTimes = nestedArray<RandomSpawnOnlyOnce>("SpawnInfo", ["position", objectAt(1, 0).transform], ["position", objectAt(2, 0).transform]);
    var spawn = add<RandomSpawnOnlyOnce>("objectPool", new[] { prefab("x"), prefab("y"), prefab("z") }, "spawnTimes", spawnTimes);
    for (var i = 0; i < 15; i++) spawn.onEvent();
    // Each pass through the pool has all three; not every pass has the same order.
    var passes = copies.Chunk(3).Select(firstLetters).ToArray();
    // Each chunk of three holds x, y and z once, so the pool is used up before any prefab repeats.
    Assert.All(passes, pass => Assert.Equal(3, pass.Distinct().Count()));
    // More than one order among the ten passes shows the pool is reshuffled between passes.
    Assert.True(passes.Distinct().Count() > 1);
    // Copies alternate between the two spawn points.
    for (var i = 0; i < 30; i++) Assert.Equal(i % 2 + 1, copies[i].transform.position.x);
  }

  [Fact]
  public void spawnBodyWithForcePushesAlongAnchorAngle() {
    var prefabBody = prefab("body").AddComponent<Rigidbody2D>();
    var anchor = objectAt(1, 2);
    // A 60° turn puts the push along (cos 60°, sin 60°) ≈ (0.5, 0.866).
    anchor.transform.eulerAngles = new Vector3(0, 0, 60);
    add<SpawnBodyWithForce>("go", prefabBody, "position", anchor.transform,
      "forceMode", ForceMode2D.Impulse, "forceFrom", 2f, "forceTo", 4f).onEvent();
    var copy = copies.Single();
    var velocity = copy.GetComponent<Rigidbody2D>().velocity;
    near(new Vector2(1, 2), copy.transform.position);
    near(new Vector2(.5f, .866f), velocity.normalized);
    // The impulse range 2..4 shows up as a speed of 2..4, with 0.001 slack for float error.
    Assert.InRange(velocity.magnitude, 1.999f, 4.001f);
    // The prefab's own body stays still, because the force goes to the spawned copy.
    near(Vector2.zero, prefabBody.velocity);
  }

  [Fact]
  public void bodyTypeEventsSetBodyType() {
    var bodies = new[] { add<Rigidbody2D>(), add<Rigidbody2D>(), add<Rigidbody2D>() };
    add<CodeEventBodyType>("body", bodies[0], "type", RigidbodyType2D.Static).onEvent();
    // bodies[1..2] holds only bodies[1], because a C# range excludes its end, so bodies[2] stays
    // Dynamic.
    add<CodeEventBodyTypeMultiple>("bodies", bodies[1..2], "type", RigidbodyType2D.Kinematic).onEvent();
    // This is set after the body turns Static, to show that a Static body keeps no velocity.
    bodies[0].velocity = new Vector2(1, 0);
    // from and to are equal, so the force is exactly (1, 0). Over one 0.02 s step it adds 0.02 to
    // the Dynamic body's x velocity.
    add<RandomForceMultiple>("from", new Vector2(1, 0), "to", new Vector2(1, 0), "forceToApply", bodies).onEvent();
    // Forces move only the Dynamic body; a Static one keeps no velocity.
    Assert.Equal(new[] { 0, 0, .02f }, bodies.Select(body => body.velocity.x));
  }

  [Fact]
  public void velocityEventsSetAddAndRedirect() {
    var set = add<Rigidbody2D>();
    var inheriting = add<Rigidbody2D>();
    inheriting.velocity = new Vector2(1, 0);
    var moving = add<Rigidbody2D>();
    moving.velocity = new Vector2(3, 4);
    var resting = add<Rigidbody2D>();
    add<SetBodyVelocity>("body", set, "velocity", new Vector2(2, 3)).onEvent();
    // (1, 0) plus set's (2, 3) gives (3, 3), so inheriting adds the other body's velocity instead
    // of replacing it.
    add<InheritVelocityFromOtherRigidbody2D>("bodyToInheritFrom", set, "bodyToInheritFor", inheriting).onEvent();
    // resting has zero velocity and so no direction to push along, and it stays at rest.
    foreach (var body in new[] { moving, resting }) add<MomentumForceToRigidbody2D>("targetBody", body, "force", 10f).onEvent();
    near(new Vector2(2, 3), set.velocity);
    near(new Vector2(3, 3), inheriting.velocity);
    // Force 10 in the old direction for one 0.02 s step.
    near(new Vector2(.12f, .16f), moving.velocity);
    near(Vector2.zero, resting.velocity);
  }

  [Fact]
  public void randomForcesPushAssignedOrOwnBodyOrLogError() {
    // Over one 0.02 s step, an x force of 50..100 gives a velocity of 1..2 and a y force of
    // 100..150 gives 2..3. Hence the center (1.5, 2.5) and half-range 0.5 checked later.
    var range = new object[] { "from", new Vector2(50, 100), "to", new Vector2(100, 150) };
    var own = add<Rigidbody2D>();
    add<RandomForce>(own.gameObject, range).onEvent();
    var holder = add<Rigidbody2D>();
    var assigned = add<Rigidbody2D>();
    // With forceToApply set, the assigned body is pushed and the holder's own body is not.
    add<RandomForce>(holder.gameObject, [.. range, "forceToApply", assigned]).onEvent();
    var multiple = new[] { add<Rigidbody2D>(), add<Rigidbody2D>() };
    add<RandomForceMultiple>([.. range, "forceToApply", multiple]).onEvent();
    var child = new GameObject("child");
    child.transform.parent = new GameObject("parent").transform;
    // No body is found, so the error names the object and then its parents, child first.
    add<RandomForce>(child).onEvent();
    Assert.Contains("Error: No RigidBody2D found on object: \nchild <- parent.", log.ToString());
    near(Vector2.zero, holder.velocity);
    // The range, for one 0.02 s step.
    Assert.All(multiple.Append(own).Append(assigned), body => near(new Vector2(1.5f, 2.5f), body.velocity, new Vector2(.5f, .5f)));
    // Each body in the array draws its own random force.
    Assert.NotEqual(multiple[0].velocity.x, multiple[1].velocity.x);
  }

  [Fact]
  public void layerTriggersFireOnMaskedLayer() {
    var probe = add<Probe>();
    var unityEventRuns = 0;
    var unityEvent = new UnityEvent();
    unityEvent.AddListener(() => unityEventRuns++);
    // Layer 8 is the only bit set in mask 256 (1 << 8).
    var onLayer8 = new GameObject { layer = 8 };
    var hitBody = onLayer8.AddComponent<Rigidbody2D>();
    var hit = onLayer8.AddComponent<Collider2D>();
    var miss = new GameObject().AddComponent<Collider2D>();
    // Each trigger also sets the velocity of what it hit.
    var setVelocity = new CodeEventGameObject[] { add<SetVelocityToCollidingRigidbody2D>("velocity", new Vector2(0, 1)) };
    var shared = new object[] { "layerMask", (LayerMask) 256, "unityEvent", unityEvent, "codeEventCollision", setVelocity };
    var onCollision = add<UnityEventOnCollisionLayer>([.. shared, "codeEvent", events(probe)]);
    var withCounter = add<UnityEventOnCollisionLayerWithCounter>([.. shared, "codeEvents", events(probe), "counter", 2]);
    var onTrigger = add<UnityEventOnTriggerEnterLayer>([.. shared, "codeEvents", events(probe), "onlyOnce", false]);

    void send(MonoBehaviour trigger, Collider2D other) {
      // Reset before each send, so a y velocity of 1 afterwards shows that this very send fired.
      hitBody.velocity = Vector2.zero;
      if (trigger == onTrigger) onTrigger.gameObject.SendMessage("OnTriggerEnter2D", other);
      else trigger.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(other));
    }

    // Disabled components ignore these messages, so none of these sends counts.
    foreach (var trigger in new MonoBehaviour[] { onCollision, withCounter, onTrigger }) {
      trigger.enabled = false;
      send(trigger, hit);
      trigger.enabled = true;
    }
    Assert.Equal((0, 0), (probe.count, unityEventRuns));
    // (trigger, collider, runs so far): fires once; on the 2nd hit only; on every hit.
    var steps = new (MonoBehaviour, Collider2D, int)[] {
      (onCollision, miss, 0), (onCollision, hit, 1), (onCollision, hit, 1),
      (withCounter, miss, 1), (withCounter, hit, 1), (withCounter, hit, 2), (withCounter, hit, 2),
      (onTrigger, miss, 2), (onTrigger, hit, 3), (onTrigger, hit, 4)
    };
    foreach (var (trigger, other, expectedRuns) in steps) {
      // Worked out before sending: a step fires exactly when its expected total exceeds the runs
      // so far.
      var fires = expectedRuns > probe.count;
      send(trigger, other);
      // The probe and UnityEvent totals must match, and y velocity 1 on firing steps shows the
      // collision events run on the same hits.
      Assert.Equal((expectedRuns, expectedRuns, fires ? 1 : 0), (probe.count, unityEventRuns, hitBody.velocity.y));
    }
  }

  [Fact]
  public void tagTriggersFireOnTaggedColliders() {
    var tagged = new GameObject { tag = "T" }.AddComponent<Collider2D>();
    var untagged = new GameObject().AddComponent<Collider2D>();
    var triggers = new GameObject();

    Probe trigger<T>(bool onlyOnce) where T : MonoBehaviour {
      var probe = add<Probe>();
      add<T>(triggers, "tag", "T", "onlyOnce", onlyOnce, "codeEvents", events(probe));
      return probe;
    }

    var probes = new[] {
      trigger<UnityEventOnTagCollisionEnter>(onlyOnce: true),
      trigger<UnityEventOnTagCollisionExit>(onlyOnce: true),
      trigger<UnityEventOnTagTriggerEnter>(onlyOnce: true),
      trigger<UnityEventOnTagTriggerExit>(onlyOnce: false),
      trigger<UnityEventOnTriggerTag>(onlyOnce: false)
    };
    // Each message goes out three times: once with the untagged collider and twice with the tagged
    // one.
    foreach (var message in new[] { "OnCollisionEnter2D", "OnCollisionExit2D", "OnTriggerEnter2D", "OnTriggerExit2D" }) {
      foreach (var other in new[] { untagged, tagged, tagged }) {
        // Collision messages take a Collision2D wrapping the collider, and trigger messages take
        // the collider itself.
        triggers.SendMessage(message, message.StartsWith("OnCollision") ? new Collision2D(other) : other);
      }
    }
    // The onlyOnce entries count 1 and the others count 2 for the two tagged sends. A repeating
    // count of 2, not 4 or more, means each of those answers just one of the four messages and
    // ignores the untagged collider.
    Assert.Equal(new[] { 1, 1, 1, 2, 2 }, probes.Select(probe => probe.count));
  }

  [Fact]
  public void whileCollidingReportsStartStepsAndEnd() {
    var (start, during, end) = (add<Probe>(), add<Probe>(), add<Probe>());
    var watcher = new GameObject();
    watcher.AddComponent<Collider2D>();
    // durationInFrames 2 lets contact lapse for up to two fixed steps before the end events run.
    add<UnityEventWhileColliding>(watcher, "layerMask", (LayerMask) 256, "durationInFrames", 2, "startCollidingCodeEvents", events(start),
      "whileCollidingCodeEvents", events(during), "endCollidingCodeEvents", events(end));
    new GameObject().AddComponent<Collider2D>(); // Touching, but not on a masked layer.
    var other = new GameObject { layer = 8 };
    other.AddComponent<Collider2D>();
    // Scale 3 in x widens the collider enough to reach the watcher.
    other.transform.localScale = new Vector3(3, 1, 1);

    // Touching when x < 2.
    void step(int fixedSteps, float x, string expectedCounts) {
      other.transform.position = new Vector3(x, 0, 3); // z does not count in 2D.
      frames(fixedSteps, .02f);
      Assert.Equal(expectedCounts, $"{start.count}{during.count}{end.count}");
    }

    step(1, 5, "000");
    // Two steps touching: start runs once, and the during events run once per step.
    step(2, .5f, "120");
    // Two steps apart still count as colliding.
    step(2, 5, "140");
    // Past the two steps of grace, end runs once and the during count stays at 4.
    step(2, 5, "141");
    // x = 1.9 touches again, so contact starts over and start and during each run once more.
    step(1, 1.9f, "251");
  }

  [Fact]
  public void collidingObjectEventsActOnIt() {
    // The point (3, 4) is distance 5 from the origin, where the event's own object sits, so "away"
    // is (0.6, 0.8).
    var colliding = objectAt(3, 4);
    var body = colliding.AddComponent<Rigidbody2D>();
    // If this velocity were kept, it would skew the direction, so the exact (0.6, 0.8) result
    // shows it is not.
    body.velocity = new Vector2(9, 9);
    var force10To20 = serialized(typeof(FRange), "from", 10f, "to", 20f);
    // Without a direction: away from the event's object at the origin.
    add<ForceToCollidingRigidbody2D>("randomForceToApply", force10To20, "forceMode", ForceMode2D.Impulse).onEvent(colliding);
    near(new Vector2(.6f, .8f), body.velocity.normalized);
    Assert.InRange(body.velocity.magnitude, 9.999f, 20.001f);
    var down = some<UnityOptionVector2>(new Vector2(0, -2));
    // With no forceMode set, 10..20 over one 0.02 s step gives a y velocity of -0.2..-0.4. So the
    // length-2 direction does not scale the push, and x drops to 0.
    add<ForceToCollidingRigidbody2D>("randomForceToApply", force10To20, "forceDirection", down).onEvent(colliding);
    near(new Vector2(0, -.3f), body.velocity, new Vector2(0, .1f));
    var setVelocity = add<SetVelocityToCollidingRigidbody2D>("velocity", new Vector2(1, 2));
    setVelocity.onEvent(colliding);
    // An object without a Rigidbody2D is passed over without throwing, and body keeps (1, 2).
    setVelocity.onEvent(new GameObject());
    near(new Vector2(1, 2), body.velocity);

    colliding.AddComponent<Collider2D>();
    // Scale (2, 4) gives the collider bounds a half-size of (1, 2) around (3, 4), as the first
    // case expects.
    colliding.transform.localScale = new Vector3(2, 4, 1);
    var spawn = add<Assets.modules.code_events.EventsGameObject.Spawn>("toSpawn", prefab("copy"), "counToSpawnFrom", 2, "counToSpawnTo", 3,
      "inCollidingObject", true, "parentCollidingObject", true, "position", objectAt(7, 7).transform);
    // Copies go into the collider's bounds, or without one to the position transform.
    var cases = new[] { (colliding, new Vector2(3, 4), new Vector3(1, 2, 0)), (new GameObject(), new Vector2(7, 7), Vector3.zero) };
    HashSet<int> counts = [];
    // Twenty rounds per case make both counts, 2 and 3, very likely to appear.
    for (var i = 0; i < 20; i++) foreach (var (target, center, halfSize) in cases) {
      copies.Clear();
      spawn.onEvent(target);
      counts.Add(copies.Count);
      // parentCollidingObject puts each copy under the event's target in both cases.
      Assert.All(copies, copy => Assert.Same(target.transform, copy.transform.parent));
      Assert.All(copies, copy => near(center, copy.transform.position, halfSize));
    }
    Assert.Equal([2, 3], counts.Order());
  }
}
