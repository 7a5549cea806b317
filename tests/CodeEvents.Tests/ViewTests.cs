/*
 * Tests code-event components by building Unity objects in a scene, setting their fields through
 * add, firing them with onEvent or by running frames, then checking engine state and the shared
 * log. Fields are given to add as alternating names and values. Each test covers one area:
 * animator parameters, particles, vibration, far clip, camera view or the block bar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.modules.code_events.Events;
using Assets.modules.legacy_block_bar;
using com.tinylabproductions.TLPLib.unity_serialization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using T = UnityEngine.AnimatorControllerParameterType;

namespace CodeEvents.Tests;

public class ViewTests : SceneTest {

  // As the inspector does, in edit mode.
  static IList restrict(ChangeAnimatorParameterBase c) {
    // isPlaying is false only around the call; finally sets it back to true even if the call
    // throws, so the test goes on in play mode.
    Application.isPlaying = false;
    try { return (IList) typeof(ChangeAnimatorParameterBase).GetMethod("restrict", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, null); }
    finally { Application.isPlaying = true; }
  }

  [Fact] public void Animator() {
    var a = add<Animator>();
    // The int default is the float default truncated, so p("i", T.Int, 2) starts at 2.
    AnimatorControllerParameter p(string n, T t, float d = 0) => new AnimatorControllerParameter { name = n, type = t, defaultFloat = d, defaultInt = (int) d };
    a.parameters = new[] { p("b", T.Bool), p("f", T.Float, 1.5f), p("i", T.Int, 2), p("g", T.Float), p("t", T.Trigger) };
    C ev<C>(string n, params object[] f) where C : ChangeAnimatorParameterBase {
      // Each event goes on the animator's own object with animator and parameter name set, then
      // any extra field pairs, and fires once.
      var c = add<C>(a.gameObject, new object[] { "animator", a, "parameterName", n }.Concat(f).ToArray());
      c.onEvent();
      return c;
    }
    ev<ChangeAnimatorBoolParameter>("b", "value", true);
    ev<ChangeAnimatorTriggerParameter>("t");
    // From the defaults 1.5 and 2.
    ev<ChangeAnimatorFloatParameter>("f", "value", 0.5f, "isRelative", true);
    ev<ChangeAnimatorIntParameter>("i", "value", -3, "isRelative", true);
    Assert.True(a.GetBool("b") && a.GetBool("t"));
    // Relative values add to the current ones: 1.5 + 0.5 = 2 here, and 2 - 3 = -1 below.
    Assert.Equal(2f, a.GetFloat("f"), 3);
    Assert.Equal(-1, a.GetInteger("i"));
    // f is set absolutely to 3, yet after restrict the default 1.5 is expected again.
    ev<ChangeAnimatorFloatParameter>("f", "value", 3f);
    // Only the two float parameters are offered for a float event; the bool, int and trigger names
    // are left out.
    Assert.Equal(new[] { "f", "g" }, restrict(ev<ChangeAnimatorFloatParameter>("g")).Cast<string>());
    Assert.Equal(1.5f, a.GetFloat("f"), 3); // rebound
    // With no animator set, restrict yields an empty list.
    Assert.Empty(restrict(add<ChangeAnimatorIntParameter>()));
  }

  [Fact] public void Particles() {
    var ps = add<ParticleSystem>();
    var child = add<ParticleSystem>();
    child.transform.parent = ps.transform;
    add<ParticleSystemStartStop>("ParticleSystem", ps, "ShouldStart", true).onEvent();
    Assert.True(ps.isPlaying && child.isPlaying);
    // ShouldStart is left unset here, and both the parent and child systems are expected to stop.
    add<ParticleSystemStartStop>("ParticleSystem", ps).onEvent();
    Assert.False(ps.isPlaying || child.isPlaying);
    add<CodeEventParticlesGravityModifier>("target", ps, "value", 0.5f).onEvent();
    Assert.Equal(0.5f, ps.main.gravityModifierMultiplier, 3);
  }

  [Fact] public void Vibrate() {
    // The counter is read first, so the check holds whatever was counted before.
    var n = Handheld.vibrations;
    var v = add<VibrateDeviceEvent>();
    v.onEvent();
    v.onEvent();
    Assert.Equal(n + 2, Handheld.vibrations);
    Assert.Contains("vibrated", log.ToString());
  }

  [Fact] public void FarClip() {
    var cam = add<Camera>(new GameObject { tag = "MainCamera" });
    void run(float? v) {
      var o = new UnityOptionFloat();
      // An empty option is left as constructed; a value sets both the private flag and the stored
      // value.
      if (v != null) Engine.set(Engine.set(o, "_isSome", true), "_value", v.Value);
      add<CodeEventCameraFarClipPlane>("cameraFarClip", o).onEvent();
    }
    run(50);
    Assert.Equal(50, cam.farClipPlane, 3);
    run(20);
    // After 50 and 20, an empty option brings back 1000, the camera's starting value, not 20.
    run(null);
    Assert.Equal(1000, cam.farClipPlane, 3);
    cam.farClipPlane = 300;
    // After a manual change to 300, an empty option leaves 300 in place.
    run(null);
    Assert.Equal(300, cam.farClipPlane, 3);
  }

  [Fact] public void InOutOfView() {
    add<Camera>(new GameObject { tag = "MainCamera" });
    var r = add<Renderer>();
    r.transform.position = new Vector3(0, 0, 10);
    var (o, i) = (add<Probe>(), add<Probe>());
    add<EventInOutOfCameraView>(r.gameObject, "outOfCameraView", new CodeEvent[] { o }, "inCameraView", new CodeEvent[] { i });
    frames(3);
    Assert.Equal((0, 1), (o.count, i.count));
    r.transform.position = new Vector3(20, 0, 10);
    // Two frames after moving off screen the out event has not fired; it fires on the third.
    frames(2);
    Assert.Equal(0, o.count);
    frames(1);
    Assert.Equal((1, 1), (o.count, i.count));
    r.transform.position = new Vector3(0, 0, 10);
    frames(3);
    Assert.Equal((1, 2), (o.count, i.count));
  }

  [Fact] public void InOutCameraAndNoRenderer() {
    add<Camera>(new GameObject { tag = "MainCamera" });
    var other = add<Camera>();
    other.transform.position = new Vector3(50, 0, 0);
    Probe watch(float x) {
      var r = add<Renderer>();
      r.transform.position = new Vector3(x, 0, 10);
      var i = add<Probe>();
      // The event watches the second camera instead of the main one.
      add<EventInOutOfCameraView>(r.gameObject, "camera", other, "inCameraView", new CodeEvent[] { i });
      return i;
    }
    // x = 50 is in front of the second camera; x = 0 is seen only by the main camera.
    var (seen, byMainOnly) = (watch(50), watch(0));
    var none = add<EventInOutOfCameraView>();
    frames(4);
    Assert.Equal((1, 0), (seen.count, byMainOnly.count));
    Assert.Contains("Can't find any renderers", log.ToString());
    // A destroyed Unity object tests false, so the event without a renderer is expected to be
    // gone.
    Assert.False(none);
  }

  static BlockBar bar(bool onlyLast = false) {
    var go = new GameObject();
    var e = add<BlockBarElement>(go, "bar", add<Image>(go));
    return add<BlockBar>("_firstBlock", e, "activeOnlyLast", onlyLast);
  }

  static List<BlockBarElement> blocks(BlockBar b) {
    var l = new List<BlockBarElement>();
    b.withEachElement<BlockBarElement>(l.Add);
    return l;
  }

  // Each block as tenths filled; an inactive block shows 0.
  static string fills(BlockBar b) =>
    string.Join(" ", blocks(b).Select(e => e.bar.color.a < 1 ? 0 : Math.Round(e.bar.fillAmount * 10)));

  [Fact] public void BlockBar() {
    var b = bar();
    var got = new List<int>();
    b.click.subscribe(got.Add);
    frames(1);
    Assert.Equal("10", fills(b));
    b.maxActions = 3;
    b.activeActions = 1.5f;
    // With 1.5 of 3 active, the first block is full, the second half and the third empty.
    Assert.Equal("10 5 0", fills(b));
    foreach (var e in blocks(b)) e.GetComponent<IPointerClickHandler>().OnPointerClick(new PointerEventData());
    // Clicking a block publishes its 1-based position.
    Assert.Equal(new[] { 1, 2, 3 }, got);
    var red = new Color(1, 0, 0);
    b.setColors(red);
    // The block past the active ones gets red at alpha 0.3, which fills shows as 0.
    Assert.Equal(new[] { red, red, new Color(1, 0, 0, 0.3f) }.Select(c => c.ToString()), blocks(b).Select(e => e.bar.color.ToString()));
  }

  [Fact] public void BlockBarLimits() {
    var b = bar();
    b.maxActions = 3;
    b.activeActions = 5;
    Assert.Equal("10 10 10", fills(b));
    Assert.Contains("active=5 when max=3", log.ToString());
    var old = blocks(b);
    b.maxActions = 0;
    frames(1);
    // Dropping max to 0 keeps the first block and destroys the other two.
    Assert.Equal(new[] { true, false, false }, old.Select(e => (bool) e));
    var only = bar(true);
    only.maxActions = 3;
    only.activeActions = 2.5f;
    // With activeOnlyLast, only the block holding the last partial action shows, half filled.
    Assert.Equal("0 0 5", fills(only));
  }
}
