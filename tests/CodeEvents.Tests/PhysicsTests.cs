using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.modules.code_events.Events;
using Assets.modules.code_events.EventsGameObject;
using Assets.modules.code_events.Triggers;
using com.tinylabproductions.TLPLib.unity_serialization;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

namespace CodeEvents.Tests;

// Rec lists spawned copies; Probe counts its events.
public class Rec : MonoBehaviour { internal static List<GameObject> all = new(); void Awake() { if (name.EndsWith("(Clone)")) all.Add(gameObject); } }


public class PhysicsTests : SceneTest {
  public PhysicsTests() => Rec.all.Clear();
  static GameObject G(float x = 0, float y = 0, string n = "g") { var g = new GameObject(n); g.transform.position = new Vector3(x, y, 0); return g; }
  static GameObject P(string n) => G(0, 0, n).AddComponent<Rec>().gameObject;
  static Rigidbody2D B(GameObject g = null) => (g ?? G()).AddComponent<Rigidbody2D>();
  static Probe Pr() => G().AddComponent<Probe>();
  static CodeEvent[] E(Probe p) => new CodeEvent[] { p };
  static Quaternion Z(float z) => Quaternion.Euler(new Vector3(0, 0, z));
  static Vector2 V2(float x, float y) => new Vector2(x, y);
  static void V(float x, float y, Vector2 v) { Assert.Equal(x, v.x, 3); Assert.Equal(y, v.y, 3); }
  static void In(Vector2 c, Vector2 r, Vector2 v) => Assert.True(Math.Abs(v.x - c.x) <= r.x + 1e-3 && Math.Abs(v.y - c.y) <= r.y + 1e-3);
  static Type N<T>(string n) => typeof(T).GetNestedType(n, BindingFlags.NonPublic);
  static object S(Type t, params object[] f) { var o = Activator.CreateInstance(t, true); for (var i = 0; i < f.Length; i += 2) Engine.set(o, (string) f[i], f[i + 1]); return o; }
  static Array A(Type t, params object[] xs) { var a = Array.CreateInstance(t, xs.Length); Array.Copy(xs, a, xs.Length); return a; }

  [Fact] public void Spawn() {
    var s = G(5, 5); s.transform.rotation = Z(90);
    var sp = add<Assets.modules.code_events.Events.Spawn>(s, "toSpawn", P("p"), "countToSpawnFrom", 20u, "countToSpawnTo", 0u, "scaleSpawnedObject", true, "scaleTo", 3f,
      "inheritRotation", true, "inObject", true, "inArea", S(typeof(UnityOptionVector3), "_isSome", true, "_value", new Vector3(1, 2, 0)));
    s.SendMessage("OnValidate"); sp.onEvent();
    Assert.Equal(20, Rec.all.Count); foreach (var t in Rec.all.Select(g => g.transform)) {
      In(V2(5, 5), V2(1, 2), t.position); Assert.Same(s.transform, t.parent);
      Assert.Equal((3, 90), (t.localScale.x, MathF.Round(t.eulerAngles.z)));
    }
    Assert.Contains(Rec.all, g => g.transform.position.x != 5);
    s.SendMessage("OnDrawGizmosSelected"); Assert.Contains("DrawWireCube (5.00, 5.00, 0.00) (2.00, 4.00, 0.00)", log + "");
  }

  [Fact] public void RandomSpawns() {
    var so = N<RandomSpawnSpecific>("SpecifiedObject");
    var rs = add<RandomSpawn>("toSpawn", new[] { P("x"), P("y") }, "counToSpawnFrom", 2, "counToSpawnTo", 3);
    var rss = add<RandomSpawnSpecific>("objects", A(so, S(so, "toSpawn", new[] { P("z") }, "counToSpawnFrom", 1, "counToSpawnTo", 2),
      S(so, "toSpawn", new[] { P("w") }, "counToSpawnFrom", 3, "counToSpawnTo", 4)));
    var seen = new HashSet<string>();
    for (var i = 0; i < 60; i++) {
      (i % 2 == 0 ? (CodeEvent) rs : rss).onEvent();
      seen.Add(string.Concat(Rec.all.Select(g => g.name[0]))); Rec.all.Clear();
    }
    Assert.Equal(new[] { "www", "xx", "yy", "z" }, seen.Order());
  }

  [Fact] public void RandomSpawnOnlyOnce() {
    var si = N<RandomSpawnOnlyOnce>("SpawnInfo");
    var r = add<RandomSpawnOnlyOnce>("objectPool", new[] { P("x"), P("y"), P("z") }, "spawnTimes", A(si, S(si, "position", G(1).transform), S(si, "position", G(2).transform)));
    for (var i = 0; i < 15; i++) r.onEvent();
    var passes = Rec.all.Chunk(3).Select(c => string.Concat(c.Select(o => o.name[0]))).ToArray();
    Assert.All(passes, p => Assert.Equal(3, p.Distinct().Count())); Assert.True(passes.Distinct().Count() > 1);
    for (var i = 0; i < 30; i++) Assert.Equal(i % 2 + 1, Rec.all[i].transform.position.x);
  }

  [Fact] public void SpawnBodyWithForce() {
    var b = B(P("b")); var at = G(1, 2); at.transform.rotation = Z(60);
    add<SpawnBodyWithForce>("go", b, "position", at.transform, "forceMode", ForceMode2D.Impulse, "forceFrom", 2f, "forceTo", 4f).onEvent();
    var c = Rec.all.Single(); var v = c.GetComponent<Rigidbody2D>().velocity;
    V(1, 2, c.transform.position); V(.5f, .866f, v.normalized); V(0, 0, b.velocity); Assert.InRange(v.magnitude, 1.999f, 4.001f);
  }

  [Fact] public void BodyTypes() {
    var b = new[] { B(), B(), B() };
    add<CodeEventBodyType>("body", b[0], "type", RigidbodyType2D.Kinematic).onEvent();
    add<CodeEventBodyTypeMultiple>("bodies", b[1..], "type", RigidbodyType2D.Static).onEvent();
    Assert.Equal("Kinematic Static Static", string.Join(" ", b.Select(x => x.bodyType)));
  }

  [Fact] public void Velocities() {
    var b = new[] { B(), B(), B(), B() }; b[1].velocity = V2(1, 0); b[2].velocity = V2(3, 4);
    add<SetBodyVelocity>("body", b[0], "velocity", V2(2, 3)).onEvent();
    add<InheritVelocityFromOtherRigidbody2D>("bodyToInheritFrom", b[0], "bodyToInheritFor", b[1]).onEvent();
    foreach (var x in b[2..]) add<MomentumForceToRigidbody2D>("targetBody", x, "force", 10f).onEvent();
    V(2, 3, b[0].velocity); V(3, 3, b[1].velocity); V(.12f, .16f, b[2].velocity); V(0, 0, b[3].velocity);
  }

  [Fact] public void RandomForces() {
    var f = new object[] { "from", V2(50, 100), "to", V2(100, 150) };
    var own = B(); var h = B(); var o = B(); var m = new[] { B(), B() };
    add<RandomForce>(own.gameObject, f).onEvent();
    Engine.set(add<RandomForce>(h.gameObject, f), "forceToApply", o).onEvent();
    Engine.set(add<RandomForceMultiple>(f), "forceToApply", m).onEvent();
    var c = G(0, 0, "c"); c.transform.parent = G(0, 0, "p").transform;
    add<RandomForce>(c).onEvent(); Assert.Contains("Error: No RigidBody2D found on object: \nc <- p.", log + "");
    V(0, 0, h.velocity); Assert.All(m.Append(own).Append(o), b => In(V2(1.5f, 2.5f), V2(.5f, .5f), b.velocity));
    Assert.NotEqual(m[0].velocity.x, m[1].velocity.x);
  }

  [Fact] public void LayerTriggers() {
    var p = Pr(); var ue = 0; var u = new UnityEvent(); u.AddListener(() => ue++);
    var hit = G(); hit.layer = 8; var hb = B(hit); var hc = hit.AddComponent<Collider2D>(); var miss = G().AddComponent<Collider2D>();
    var f = new object[] { "layerMask", (LayerMask) 256, "codeEventCollision", new CodeEventGameObject[] { add<SetVelocityToCollidingRigidbody2D>("velocity", V2(0, 1)) }, "unityEvent", u };
    MonoBehaviour a = Engine.set(add<UnityEventOnCollisionLayer>(f), "codeEvent", E(p)), b = Engine.set(Engine.set(add<UnityEventOnCollisionLayerWithCounter>(f), "codeEvents", E(p)), "counter", 2),
      c = Engine.set(Engine.set(add<UnityEventOnTriggerEnterLayer>(f), "codeEvents", E(p)), "onlyOnce", false);
    void send(MonoBehaviour x, Collider2D o) { hb.velocity = default; x.gameObject.SendMessage(x == c ? "OnTriggerEnter2D" : "OnCollisionEnter2D", x == c ? o : new Collision2D(o)); }
    foreach (var x in new[] { a, b, c }) { x.enabled = false; send(x, hc); x.enabled = true; } Assert.Equal(0, p.count + ue);
    foreach (var (x, o, e) in new[] { (a, miss, 0), (a, hc, 1), (a, hc, 1), (b, miss, 1), (b, hc, 1), (b, hc, 2), (b, hc, 2), (c, miss, 2), (c, hc, 3), (c, hc, 4) }) {
      var n = p.count; send(x, o);
      Assert.Equal((e, e, e > n ? 1 : 0), (p.count, ue, hb.velocity.y));
    }
  }

  [Fact] public void TagTriggers() {
    var t = G(); t.tag = "T"; var tc = t.AddComponent<Collider2D>(); var uc = G().AddComponent<Collider2D>(); var g = G();
    var ps = new[] { typeof(UnityEventOnTagCollisionEnter), typeof(UnityEventOnTagCollisionExit), typeof(UnityEventOnTagTriggerEnter), typeof(UnityEventOnTagTriggerExit), typeof(UnityEventOnTriggerTag) }
      .Select((ty, i) => { var p = Pr(); Engine.set(Engine.set(Engine.set(g.AddComponent(ty), "tag", "T"), "onlyOnce", i < 3), "codeEvents", E(p)); return p; }).ToArray();
    foreach (var m in new[] { "CollisionEnter", "CollisionExit", "TriggerEnter", "TriggerExit" })
      foreach (var o in new[] { uc, tc, tc }) g.SendMessage("On" + m + "2D", m[0] == 'C' ? new Collision2D(o) : o);
    Assert.Equal(new[] { 1, 1, 1, 2, 2 }, ps.Select(p => p.count));
  }

  [Fact] public void WhileColliding() {
    var (s, w, e) = (Pr(), Pr(), Pr()); var g = G(); g.AddComponent<Collider2D>();
    add<UnityEventWhileColliding>(g, "layerMask", (LayerMask) 256, "durationInFrames", 2, "startCollidingCodeEvents", E(s), "whileCollidingCodeEvents", E(w), "endCollidingCodeEvents", E(e));
    G().AddComponent<Collider2D>(); var o = G(); o.layer = 8; o.AddComponent<Collider2D>(); o.transform.localScale = new Vector3(3, 1, 1);
    void step(int n, float x, string want) { o.transform.position = new Vector3(x, 0, 0); frames(n, .02f); Assert.Equal(want, $"{s.count}{w.count}{e.count}"); }
    step(1, 5, "000"); step(2, .5f, "120"); step(2, 5, "140"); step(2, 5, "141"); step(1, 1.9f, "251");
  }

  [Fact] public void CollidingObjectEvents() {
    var o = G(3, 4); var ob = B(o); ob.velocity = V2(9, 9); var fr = S(typeof(com.tinylabproductions.TLPLib.Data.FRange), "from", 10f, "to", 20f);
    add<ForceToCollidingRigidbody2D>("randomForceToApply", fr, "forceMode", ForceMode2D.Impulse, "forceDirection", new UnityOptionVector2()).onEvent(o);
    V(.6f, .8f, ob.velocity.normalized); Assert.InRange(ob.velocity.magnitude, 9.999f, 20.001f);
    add<ForceToCollidingRigidbody2D>("randomForceToApply", fr, "forceDirection", S(typeof(UnityOptionVector2), "_isSome", true, "_value", V2(0, -2))).onEvent(o);
    In(V2(0, -.3f), V2(0, .1f), ob.velocity);
    var sv = add<SetVelocityToCollidingRigidbody2D>("velocity", V2(1, 2)); sv.onEvent(o); sv.onEvent(G()); V(1, 2, ob.velocity);
    o.AddComponent<Collider2D>(); o.transform.localScale = new Vector3(2, 4, 1); var bare = G();
    var sp = add<Assets.modules.code_events.EventsGameObject.Spawn>("toSpawn", P("p"), "counToSpawnFrom", 2, "counToSpawnTo", 3, "inCollidingObject", true, "parentCollidingObject", true, "position", G(7, 7).transform);
    sp.onEvent(o); sp.onEvent(bare); for (var i = 0; i < 4; i++) {
      var t = Rec.all[i].transform; var c = i < 2;
      Assert.Same(c ? o.transform : bare.transform, t.parent); In(c ? V2(3, 4) : V2(7, 7), c ? V2(1, 2) : default, t.position);
    }
  }
}
