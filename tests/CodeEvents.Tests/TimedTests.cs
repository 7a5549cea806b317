/*
 * Checks timed code events (frame skips, delays, cooldowns, repeats, number comparisons, random
 * choice, movers and the camera chase) by stepping the scene's frames. Each test builds its
 * components with add, then alternates frames(n, deltaTime) with checks on two counters. The Probe
 * made in the constructor counts code-event runs, and unityEventRuns counts UnityEvent calls. At
 * the default 0.1 s per frame, n frames stand for n/10 seconds, which is how the frame counts map
 * to the delays.
 */
using System;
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

namespace CodeEvents.Tests;
using static CameraChaseController;

public class TimedTests : SceneTest {
  readonly Probe probe;
  readonly UnityEvent unityEvent = new();
  /// <summary>
  /// Counts unityEvent calls through the listener the constructor adds.
  /// </summary>
  int unityEventRuns;

  public TimedTests() {
    probe = add<Probe>();
    unityEvent.AddListener(() => unityEventRuns++);
  }

  [Fact] public void afterFramesWaits() {
    // Started by UnityEventOnStart, it skips two frames and runs on the third.
    var afterFrames = add<AfterFramesCodeEvent>("skipFrames", 2u, "onFrame", events(probe));
    add<UnityEventOnStart>("codeEvent", events(afterFrames));
    frames(2);
    Assert.Equal(0, probe.count);
    frames(1);
    Assert.Equal(1, probe.count);
    // With skipFrames 0, the run happens inside onEvent, before any frame.
    Engine.set(afterFrames, "skipFrames", 0u);
    afterFrames.onEvent();
    Assert.Equal(2, probe.count);
  }

  [Fact] public void delayedRunsLater() {
    var delayed = add<CodeEventDelayed>("codeEvents", events(probe), "delaySeconds", 1f);
    // Re-enables the component, starts a fresh delay, interrupts it at once, waits a full second
    // and returns the running total.
    int countAfterInterrupting(bool stopOnDisable, Action interrupt) {
      Engine.set(delayed, "stopOnDisable", stopOnDisable);
      delayed.enabled = true;
      delayed.onEvent();
      interrupt();
      frames(10);
      return probe.count;
    }
    delayed.onEvent();
    frames(9);
    Assert.Equal(0, probe.count);
    frames(1);
    Assert.Equal(1, probe.count);
    // With stopOnDisable off, disabling does not stop the pending run, so the total reaches 2.
    Assert.Equal(2, countAfterInterrupting(false, () => delayed.enabled = false));
    // With stopOnDisable on, the pending run is dropped when the component is disabled.
    Assert.Equal(2, countAfterInterrupting(true, () => delayed.enabled = false));
    // Deactivating the object drops the run even with stopOnDisable off.
    Assert.Equal(2, countAfterInterrupting(false, () => delayed.gameObject.SetActive(false)));
    // Destroyed, it stops only if it runs on itself.
    foreach (var runOnSelf in new[] { true, false }) {
      var destroyed = add<CodeEventDelayed>("codeEvents", events(probe), "delaySeconds", 1f, "runOnSelf", runOnSelf);
      destroyed.onEvent();
      UnityEngine.Object.Destroy(destroyed.gameObject);
    }
    frames(10);
    // The total of 3 is the earlier 2 plus the one that does not run on itself.
    Assert.Equal(3, probe.count);
  }

  [Fact] public void randomDelayIsWithinRange() {
    var delayed = add<CodeEventRandomDelayed>("codeEvents", events(probe), "delaySecondsFrom", 1f, "delaySecondsTo", 2f);
    var framesWaited = new int[8];
    for (var run = 0; run < 8; run++) {
      delayed.onEvent();
      // Steps one frame at a time until this run fires, capped at 30 so a missing run fails the
      // range check instead of looping.
      for (; probe.count <= run && framesWaited[run] < 30; framesWaited[run]++) frames(1);
      // 1..2 s at 0.1 s per frame is 10..20 frames.
      Assert.InRange(framesWaited[run], 10, 20);
    }
    // Not every wait is the same, because the delay is drawn for each run.
    Assert.True(framesWaited.Distinct().Count() > 1);
  }

  [Fact] public void cooldownDropsEarlyCalls() {
    var cooldown = add<UnityEventWithCooldown>("evt", unityEvent, "cooldownSeconds", 1f);
    // The clock starts in a cooldown.
    frames(11);
    cooldown.onEvent();
    // The second call at the same instant falls inside the cooldown the first one started.
    cooldown.onEvent();
    Assert.Equal(1, unityEventRuns);
    // 0.9 s after the run is still within the 1 s cooldown.
    frames(9);
    cooldown.onEvent();
    Assert.Equal(1, unityEventRuns);
    frames(2);
    cooldown.onEvent();
    Assert.Equal(2, unityEventRuns);
  }

  [Fact] public void unityEventDelayedAfterEnable() {
    var delayed = add<UnityEventDelayed>("delaySeconds", .5f, "codeEvents", events(probe), "unityEvent", unityEvent);
    // Enabling starts a 0.5 s delay. 24 steps of 0.02 s reach 0.48 s, and the 25th reaches 0.5 s
    // and runs both kinds of event.
    frames(24, .02f);
    Assert.Equal(0, unityEventRuns);
    frames(1, .02f);
    Assert.Equal((1, 1), (unityEventRuns, probe.count));
    // Disabling cancels a pending run only with stopOnDisable.
    delayed.enabled = false;
    // This starts a new delay, which is disabled 0.2 s in. The remaining 0.3 s still brings run 2.
    delayed.enabled = true;
    frames(10, .02f);
    delayed.enabled = false;
    frames(15, .02f);
    Assert.Equal(2, unityEventRuns);
    Engine.set(delayed, "stopOnDisable", true);
    // With stopOnDisable on, the same interruption plus 0.6 s of waiting brings no run.
    delayed.enabled = true;
    frames(10, .02f);
    delayed.enabled = false;
    frames(30, .02f);
    Assert.Equal(2, unityEventRuns);
  }

  [Fact] public void repeatedlyRunsEachInterval() {
    // invokeBeforeDelay makes start run once at once.
    var repeatedly = add<UnityEventRepeatedly>("codeEvent", events(probe), "intervals", new[] { .2f, .5f }, "invokeBeforeDelay", true);
    // No UnityEvent: only the code event runs.
    repeatedly.start();
    Assert.Equal(1, probe.count);
    // Runs at 0.2, 0.7 and 0.9 s: the intervals loop.
    foreach (var (frameCount, expectedRuns) in new[] { (2, 2), (4, 2), (1, 3), (2, 4) }) {
      frames(frameCount);
      Assert.Equal(expectedRuns, probe.count);
    }
    repeatedly.stop();
    frames(20);
    Assert.Equal(4, probe.count);
    Engine.set(repeatedly, "loop", false);
    Engine.set(repeatedly, "invokeBeforeDelay", false);
    // Without loop and without the immediate run, the intervals give runs at 0.2 and 0.7 s and
    // then stop.
    repeatedly.start();
    frames(20);
    Assert.Equal(6, probe.count);
    add<UnityEventRepeatedly>("intervals", new float[0]).start();
    Assert.Contains("Error: cachedIntervals must contain at least one element", log.ToString());
  }

  [Fact] public void numericEventRunsMatchingEntries() {
    // Entry i uses comparer i: equal to 5, more than 4, less than 5.
    var probes = new[] { add<Probe>(), add<Probe>(), add<Probe>() };
    var entries = nestedArray<NumericEvent>("OnNumber",
      ["number", 5, "comparer", 0, "codeEvents", events(probes[0])],
      ["number", 4, "comparer", 1, "codeEvents", events(probes[1])],
      ["number", 5, "comparer", 2, "codeEvents", events(probes[2])]);
    // The entries are checked against starting number 5 on creation: equal-to-5 and more-than-4
    // run, and less-than-5 does not.
    var numeric = add<NumericEvent>("startingNumber", 5, "onNumberEvents", entries);
    string counts() => string.Join(",", probes.Select(entryProbe => entryProbe.count));
    Assert.Equal("1,1,0", counts());
    numeric.changeNumber(5);
    // Setting the same number again runs nothing.
    Assert.Equal("1,1,0", counts());
    numeric.addNumber(1);
    // 5 + 1 = 6, which matches only more-than-4.
    Assert.Equal("1,2,0", counts());
    numeric.changeNumber(3);
    // 3 matches only less-than-5.
    Assert.Equal("1,2,1", counts());
  }

  [Fact] public void selectRandomRunsOneEvent() {
    var other = add<Probe>();
    var select = add<SelectRandom>("events", events(probe, other));
    for (var run = 1; run <= 30; run++) {
      select.onEvent();
      Assert.Equal(run, probe.count + other.count);
    }
    Assert.True(probe.count > 0 && other.count > 0);
  }

  static Transform transformAtX(float x) {
    var transform = new GameObject().transform;
    transform.position = new(x, 0, 0);
    return transform;
  }

  [Fact] public void acceleratedMoveSpeedsUp() {
    var mover = add<MoveTowardsAccelerated>("_target", transformAtX(1), "onFinish", events(probe),
      "initialSpeed", 1f, "acceleration", 2f).transform;
    frames(2);
    // The first 0.1 s at speed 1 moves 0.1, then speed rises to 1.2 and the next 0.1 s moves 0.12,
    // for 0.22. Each step moves before it accelerates.
    Assert.Equal(.22f, mover.position.x, 4);
    frames(20);
    // It lands exactly on the target and finishes once.
    Assert.Equal((1f, 1), (mover.position.x, probe.count));
  }

  [Fact] public void timedMoveStopsWithinOffset() {
    var mover = add<MoveTowardsTimed>("_target", transformAtX(1), "onFinish", events(probe), "offset", .3f);
    void expectAt(float x, int finishes) {
      Assert.Equal(x, mover.transform.position.x, 3);
      Assert.Equal(finishes, probe.count);
    }
    // With the one-second move, 0.5 s covers half the distance.
    frames(5);
    expectAt(.5f, 0);
    mover.enabled = false;
    frames(3);
    expectAt(.5f, 0);
    // Enabling restarts the one-second move.
    mover.enabled = true;
    frames(2);
    // Restarting from 0.5, 0.2 s covers a fifth of the remaining 0.5.
    expectAt(.6f, 0);
    frames(10);
    // It stops at 0.7, offset 0.3 short of the target, and finishes once.
    expectAt(.7f, 1);
  }

  [Fact] public void validateClampsOffsetAndTime() {
    var mover = add<MoveTowardsTimed>("offset", -1f, "time", -1f);
    // offset is read from MoveTowardsBase, where it is declared.
    mover.OnValidate();
    var privateField = BindingFlags.NonPublic | BindingFlags.Instance;
    Assert.Equal(0f, typeof(MoveTowardsBase).GetField("offset", privateField).GetValue(mover));
    Assert.Equal(0f, typeof(MoveTowardsTimed).GetField("time", privateField).GetValue(mover));
  }

  [Fact] public void cameraOffsetPushesItself() {
    var offset = new Vector3(1, 2, 3);
    var moveOffset = add<MoveCameraOffsetOverTime>("_offset", offset, "_duration", 2f);
    MoveCameraOffsetOverTime received = null;
    using (var tracker = new DisposableTracker()) {
      // The subscription lasts only while tracker is alive, so later pushes no longer reach the
      // handler.
      MoveCameraOffsetOverTime.onEvent_.subscribe(tracker, pushed => received = pushed);
      moveOffset.onEvent();
    }
    Assert.Same(moveOffset, received);
    Assert.Equal((offset, 2f), (received.offset, received.duration));
    received = null;
    moveOffset.onEvent();
    Assert.Null(received);
    var data = new CameraOffsetData(offset, 2);
    var sameData = new CameraOffsetData(offset, 2);
    // Equality compares offset and duration together, and a difference in either makes the values
    // unequal.
    Assert.True(data == sameData && data.Equals((object) sameData));
    Assert.Equal(data.GetHashCode(), sameData.GetHashCode());
    Assert.True(data != new CameraOffsetData(offset, 1) && data != new CameraOffsetData(Vector3.zero, 2));
    Assert.False(data.Equals((object) offset));
  }

  [Fact] public void cameraChaseAndReturn() {
    var chase = new CameraChaseController();
    var chased = transformAtX(4);
    var camera = Vector3.zero;
    var player = new Vector3(1, 1, -10);
    void step(int count, float deltaTime = .1f) {
      for (var i = 0; i < count; i++) camera = chase.getCameraPos(camera, player, deltaTime);
    }
    // Only a chase can be reset.
    chase.resetChase(1, camera);
    Assert.Equal(ChaseState.None, chase.state);
    // Chases a transform, with the camera's z held at -5.
    chase.chase(new Either<Transform, Vector3>(chased), .3f, -5);
    step(1);
    // After one 0.1 s step, the camera is partway between where it started and the target, on both
    // x and z.
    Assert.InRange(camera.x, .1f, 3.9f);
    Assert.InRange(camera.z, -4.9f, -.1f);
    chased.position = new(-4, 0, 0);
    // The chase follows the transform after it moves.
    step(40);
    near(new(-4, 0, -5), camera);
    chase.chase(new Either<Transform, Vector3>(new Vector3(0, 2, 0)), .3f, -8);
    step(40);
    near(new(0, 2, -8), camera);
    // Halfway back: 0.25 of 0.5 s.
    chase.resetChase(.5f, camera);
    step(1, .25f);
    Assert.Equal(ChaseState.Returning, chase.state);
    // This is the midpoint of (0, 2, -8) and the player (1, 1, -10).
    near(new(.5f, 1.5f, -9), camera);
    step(1, .5f);
    Assert.Equal(ChaseState.None, chase.state);
    near(player, camera);
  }
}
