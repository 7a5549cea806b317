using System.Linq;
using System.Text.RegularExpressions;
using Assets.modules.code_events.Events;
using com.tinylabproductions.TLPLib.Tween.fun_tween.serialization.manager;
using UnityEngine;
using Xunit;
using On = com.tinylabproductions.TLPLib.Tween.fun_tween.serialization.tween_callbacks.SerializedTweenCallback.InvokeOn;
using A = com.tinylabproductions.TLPLib.Tween.fun_tween.serialization.manager.FunTweenManager.Action;

namespace CodeEvents.Tests {
  public class TweenTests : SceneTest {
    static FunTweenManager.Entry at(float t, On on, params CodeEvent[] evs) =>
      new FunTweenManager.Entry { time = t, callback = add<Callback_CodeEvent>("_invokeOn", on, "_onEvent", evs) };
    static CodeEvent say(string s) => add<LogMessage>("Message", "#" + s);
    static FunTweenManager tl(params FunTweenManager.Entry[] es) => add<FunTweenManager>("_timeline", es);
    static CodeEvent ctl(FunTweenManager m, A a) => add<CodeEventControlFunTween>("_manager", m, "_action", a);
    string seen() {
      var s = string.Concat(Regex.Matches(log.ToString(), "#(.)").Select(m => m.Groups[1].Value));
      log.GetStringBuilder().Clear();
      return s;
    }

    [Fact] public void ControlFunTween() {
      var m = tl(at(0, On.Both, say("a")), at(.25f, On.Both, say("b")), at(.5f, On.Both, say("c")));
      CodeEvent fw = ctl(m, A.PlayForwards), bw = ctl(m, A.PlayBackwards), st = ctl(m, A.Stop);
      fw.onEvent(); frames(3); Assert.Equal("ab", seen());
      st.onEvent(); frames(5); Assert.Equal("", seen());
      fw.onEvent(); frames(6); Assert.Equal("abc", seen());
      bw.onEvent(); frames(1, 1); Assert.Equal("cba", seen());
    }

    [Fact] public void CallbackInvokeOn() {
      var m = tl(at(0, On.Forwards, say("f")), at(0, On.Backwards, say("b")), at(0, On.Both, say("x")), at(.2f, On.Both));
      m.run(A.PlayForwards); frames(3); Assert.Equal("fx", seen());
      m.run(A.PlayBackwards); frames(3); Assert.Equal("bx", seen());
    }

    // a callback at the end that replays its own timeline
    [Fact] public void Loop() {
      var m = tl();
      Engine.set(m, "_timeline", new[] { at(0, On.Both, say("a")), at(.2f, On.Both, say("b"), ctl(m, A.PlayForwards)) });
      m.run(A.PlayForwards); frames(6); Assert.Equal("ababab", seen());
    }
  }
}
