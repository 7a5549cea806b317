/*
 * Checks the tween timeline manager when code events drive it. Timeline entries at set times run
 * code events in the directions their callbacks allow. LogMessage events write "#" and a letter,
 * so takeLetters can read back the order of firing from the log.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Assets.modules.code_events.Events;
using com.tinylabproductions.TLPLib.Tween.fun_tween.serialization.manager;
using UnityEngine;
using Xunit;
using static com.tinylabproductions.TLPLib.Tween.fun_tween.serialization.tween_callbacks.SerializedTweenCallback;

namespace CodeEvents.Tests;
using static FunTweenManager;

public class TweenTests : SceneTest {
  static Entry at(float time, InvokeOn invokeOn, params CodeEvent[] events) =>
    new Entry { time = time, callback = add<Callback_CodeEvent>("_invokeOn", invokeOn, "_onEvent", events) };

  static Entry at(float time, params CodeEvent[] events) => at(time, InvokeOn.Both, events);

  static CodeEvent logs(string letter) => add<LogMessage>("Message", "#" + letter);

  static FunTweenManager timeline(params Entry[] entries) => add<FunTweenManager>("_timeline", entries);

  static CodeEvent control(FunTweenManager manager, Action action) =>
    add<CodeEventControlFunTween>("_manager", manager, "_action", action);

  /// <summary>The letters logged since the last call, in order.</summary>
  string takeLetters() {
    // Reads the letter after each "#" in the log, then clears the log so the next call sees only
    // newer output.
    var letters = string.Concat(Regex.Matches(log.ToString(), "#(.)").Select(match => match.Groups[1].Value));
    log.GetStringBuilder().Clear();
    return letters;
  }

  [Fact]
  public void controlFunTweenPlaysStopsAndReverses() {
    var manager = timeline(at(0, logs("a")), at(.25f, logs("b")), at(.5f, logs("c")));
    var forwards = control(manager, Action.PlayForwards);
    forwards.onEvent();
    // 0.3 s passes 0 and 0.25 but not 0.5.
    frames(3);
    Assert.Equal("ab", takeLetters());
    control(manager, Action.Stop).onEvent();
    frames(5);
    Assert.Empty(takeLetters());
    forwards.onEvent();
    frames(6);
    // a fires again, so playing after Stop starts from time 0.
    Assert.Equal("abc", takeLetters());
    control(manager, Action.PlayBackwards).onEvent();
    // One 1 s step backwards passes all three entries, latest first.
    frames(1, deltaTime: 1);
    Assert.Equal("cba", takeLetters());
  }

  [Fact]
  public void callbackRunsOnlyInItsDirection() {
    // The empty entry at 0.2 gives the timeline its length.
    var manager = timeline(at(0, InvokeOn.Forwards, logs("f")), at(0, InvokeOn.Backwards, logs("b")), at(0, logs("x")), at(.2f));
    manager.run(Action.PlayForwards);
    frames(3);
    Assert.Equal("fx", takeLetters());
    manager.run(Action.PlayBackwards);
    frames(3);
    Assert.Equal("bx", takeLetters());
  }

  [Fact]
  public void callbackAtTheEndCanReplayItsTimeline() {
    var manager = timeline();
    // Set after creation, because the last entry must refer to the manager itself.
    Engine.set(manager, "_timeline", new[] { at(0, logs("a")), at(.2f, logs("b"), control(manager, Action.PlayForwards)) });
    manager.run(Action.PlayForwards);
    frames(6);
    // Each pass ends by replaying the timeline, so 0.6 s gives three passes.
    Assert.Equal("ababab", takeLetters());
  }
}
