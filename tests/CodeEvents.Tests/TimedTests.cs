using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.modules.camera_chase;
using Assets.modules.code_events.Events;
using Assets.modules.code_events.MoveTowards;
using Assets.modules.code_events.Triggers;
using com.tinylabproductions.TLPLib.Components;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.dispose;
using com.tinylabproductions.TLPLib.Functional;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using S = Assets.modules.camera_chase.CameraChaseController.ChaseState;

namespace CodeEvents.Tests {
  public class TimedTests : SceneTest {
    class C : CodeEvent { public int n; public override void onEvent() => n++; }
    static C ce() => add<C>();
    static CodeEvent[] A(params CodeEvent[] e) => e;
    int n;
    UnityEvent ue() { var u = new UnityEvent(); u.AddListener(() => n++); return u; }
    static object fv(Type t, string f, object o) => t.GetField(f, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

    [Fact] public void afterFrames() {
      var c = ce();
      var e = add<AfterFramesCodeEvent>("skipFrames", 2u, "onFrame", A(c));
      add<UnityEventOnStart>("codeEvent", A(e));
      frames(2); Assert.Equal(0, c.n);
      frames(1); Assert.Equal(1, c.n);
      Engine.set(e, "skipFrames", 0u); e.onEvent(); Assert.Equal(2, c.n);
    }

    [Fact] public void delayed() {
      var c = ce();
      var d = add<CodeEventDelayed>("codeEvents", A(c), "delaySeconds", 1f);
      d.onEvent(); frames(9); Assert.Equal(0, c.n);
      frames(1); Assert.Equal(1, c.n);
      d.onEvent(); d.enabled = false; frames(10); Assert.Equal(2, c.n);
      Engine.set(d, "stopOnDisable", true); d.enabled = true;
      d.onEvent(); d.enabled = false; frames(10); Assert.Equal(2, c.n);
      Engine.set(d, "stopOnDisable", false); d.enabled = true;
      d.onEvent(); d.gameObject.SetActive(false); frames(10); Assert.Equal(2, c.n);
      foreach (var r in new[] { true, false }) {
        d = add<CodeEventDelayed>("codeEvents", A(c), "delaySeconds", 1f, "runOnSelf", r);
        d.onEvent(); UnityEngine.Object.Destroy(d.gameObject);
      }
      frames(10); Assert.Equal(3, c.n);
    }

    [Fact] public void randomDelayed() {
      var c = ce();
      var d = add<CodeEventRandomDelayed>("codeEvents", A(c), "delaySecondsFrom", 1f, "delaySecondsTo", 2f);
      var k = new HashSet<int>();
      for (var i = 1; i <= 8; i++) {
        d.onEvent(); var f = 0;
        while (c.n < i && f < 30) { frames(1); f++; }
        Assert.InRange(f, 10, 20); k.Add(f);
      }
      Assert.True(k.Count > 1);
      Engine.set(d, "runOnSelf", false); d.onEvent(); UnityEngine.Object.Destroy(d.gameObject); frames(20); Assert.Equal(9, c.n);
    }

    [Fact] public void cooldown() {
      var e = add<UnityEventWithCooldown>("evt", ue(), "cooldownSeconds", 1f);
      frames(11); e.onEvent(); e.onEvent(); Assert.Equal(1, n);
      frames(9); e.onEvent(); Assert.Equal(1, n);
      frames(2); e.onEvent(); Assert.Equal(2, n);
    }

    [Fact] public void ueDelayed() {
      var c = ce();
      var d = add<UnityEventDelayed>("delaySeconds", 0.5f, "codeEvents", A(c), "unityEvent", ue());
      const float f = .02f;
      frames(24, f); Assert.Equal(0, n);
      frames(1, f); Assert.Equal(1, n); Assert.Equal(1, c.n);
      d.enabled = false; d.enabled = true; frames(10, f); d.enabled = false; frames(15, f); Assert.Equal(2, n);
      Engine.set(d, "stopOnDisable", true);
      d.enabled = true; frames(10, f); d.enabled = false; frames(30, f); Assert.Equal(2, n);
    }

    [Fact] public void repeatedly() {
      var c = ce();
      var r = add<UnityEventRepeatedly>("codeEvent", A(c), "unityEvent", ue(), "intervals", new[] { .2f, .5f }, "invokeBeforeDelay", true);
      r.start(); Assert.Equal(1, n);
      frames(2); Assert.Equal(2, n);
      frames(4); Assert.Equal(2, n);
      frames(1); Assert.Equal(3, n);
      frames(2); Assert.Equal(4, n); Assert.Equal(4, c.n);
      r.stop(); frames(20); Assert.Equal(4, n);
      Engine.set(r, "loop", false); Engine.set(r, "invokeBeforeDelay", false);
      r.start(); frames(20); Assert.Equal(6, n);
      add<UnityEventRepeatedly>("unityEvent", ue(), "intervals", new float[0]).start();
      Assert.Contains("Error: cachedIntervals must contain at least one element", log.ToString());
    }

    [Fact] public void numeric() {
      var t = typeof(NumericEvent).GetNestedType("OnNumber", BindingFlags.NonPublic);
      var cs = new[] { ce(), ce(), ce() };
      var arr = Array.CreateInstance(t, 3);
      for (var i = 0; i < 3; i++) {
        var o = Activator.CreateInstance(t, true);
        Engine.set(o, "number", i == 1 ? 4 : 5);
        Engine.set(o, "comparer", Enum.ToObject(t.GetField("comparer", BindingFlags.NonPublic | BindingFlags.Instance).FieldType, i));
        Engine.set(o, "codeEvents", A(cs[i]));
        arr.SetValue(o, i);
      }
      var e = add<NumericEvent>("startingNumber", 5, "onNumberEvents", arr);
      string s() => string.Join(",", cs.Select(x => x.n));
      Assert.Equal("1,1,0", s());
      e.changeNumber(5); Assert.Equal("1,1,0", s());
      e.addNumber(1); Assert.Equal("1,2,0", s());
      e.changeNumber(3); Assert.Equal("1,2,1", s());
    }

    [Fact] public void selectRandom() {
      var a = ce(); var b = ce();
      var s = add<SelectRandom>("events", A(a, b));
      for (var i = 1; i <= 30; i++) { s.onEvent(); Assert.Equal(i, a.n + b.n); }
      Assert.True(a.n > 0 && b.n > 0);
      var r = new RngOption { __rng = new Rng(7) };
      var s1 = add<SelectRandom>("events", A(a, b), "random", r);
      var s2 = add<SelectRandom>("events", A(b, a), "random", r);
      for (var i = 0; i < 10; i++) { var a0 = a.n; s1.onEvent(); s2.onEvent(); Assert.Equal(a0 + 1, a.n); }
    }

    static (Transform, C) target() {
      var g = new GameObject();
      g.transform.position = new Vector3(1, 0, 0);
      return (g.transform, ce());
    }

    [Fact] public void accelerated() {
      var (t, c) = target();
      var m = add<MoveTowardsAccelerated>("_target", t, "onFinish", A(c), "initialSpeed", 1f, "acceleration", 2f);
      frames(2); Assert.Equal(.22f, m.transform.position.x, 4);
      frames(20); Assert.Equal(1f, m.transform.position.x, 4); Assert.Equal(1, c.n);
    }

    [Fact] public void timed() {
      var (t, c) = target();
      var m = add<MoveTowardsTimed>("_target", t, "onFinish", A(c), "offset", .3f);
      frames(5); Assert.Equal(.5f, m.transform.position.x, 3);
      m.enabled = false; frames(3); Assert.Equal(.5f, m.transform.position.x, 3);
      m.enabled = true; frames(2); Assert.Equal(.6f, m.transform.position.x, 3); Assert.Equal(0, c.n);
      frames(10); Assert.Equal(.7f, m.transform.position.x, 3); Assert.Equal(1, c.n);
    }

    [Fact] public void validate() {
      var m = add<MoveTowardsTimed>("offset", -1f, "time", -1f);
      m.gameObject.SendMessage("OnValidate");
      Assert.Equal(0f, (float) fv(typeof(MoveTowardsBase), "offset", m), 5);
      Assert.Equal(0f, (float) fv(typeof(MoveTowardsTimed), "time", m), 5);
    }

    [Fact] public void cameraOffset() {
      var m = add<MoveCameraOffsetOverTime>("_offset", new Vector3(1, 2, 3), "_duration", 2f);
      MoveCameraOffsetOverTime got = null;
      using (var tr = new DisposableTracker()) { MoveCameraOffsetOverTime.onEvent_.subscribe(tr, x => got = x); m.onEvent(); }
      Assert.Same(m, got); Assert.Equal(2f, got.duration, 5); Assert.Equal(3f, got.offset.z, 5);
      got = null; m.onEvent(); Assert.Null(got);
      var d = new CameraOffsetData(m.offset, 2);
      var e = new CameraOffsetData(new Vector3(1, 2, 3), 2);
      Assert.True(d == e && d.Equals((object) e) && d.GetHashCode() == e.GetHashCode());
      Assert.True(d != new CameraOffsetData(m.offset, 1) && d != new CameraOffsetData(Vector3.zero, 2) && !d.Equals((object) m.offset));
    }

    [Fact] public void chase() {
      var cc = new CameraChaseController();
      var t = new GameObject().transform;
      t.position = new Vector3(4, 0, 0);
      var cam = Vector3.zero;
      var player = new Vector3(1, 1, -10);
      void run(int k, float dt = .1f) { for (var i = 0; i < k; i++) cam = cc.getCameraPos(cam, player, dt); }
      cc.resetChase(1, cam); Assert.Equal(S.None, cc.state);
      cc.chase(new Either<Transform, Vector3>(t), .3f, -5);
      run(1); Assert.InRange(cam.x, .1f, 3.9f); Assert.InRange(cam.z, -4.9f, -.1f);
      t.position = new Vector3(-4, 0, 0);
      run(40); Assert.Equal(-4f, cam.x, 2); Assert.Equal(-5f, cam.z, 2);
      cc.chase(new Either<Transform, Vector3>(new Vector3(0, 2, 0)), .3f, -8);
      run(40); Assert.Equal(2f, cam.y, 2); Assert.Equal(-8f, cam.z, 2);
      cc.resetChase(.5f, cam);
      run(1, .25f); Assert.Equal(S.Returning, cc.state); Assert.Equal(.5f, cam.x, 3); Assert.Equal(-9f, cam.z, 3);
      run(1, .5f); Assert.Equal(S.None, cc.state); Assert.Equal(player.y, cam.y, 3);
    }
  }
}
