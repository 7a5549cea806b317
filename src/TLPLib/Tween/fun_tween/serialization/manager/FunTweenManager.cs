using System;
using System.Linq;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using com.tinylabproductions.TLPLib.Tween.fun_tween.serialization.tween_callbacks;
using UnityEngine;

namespace com.tinylabproductions.TLPLib.Tween.fun_tween.serialization.manager {
  /// <summary>
  /// Plays a timeline of callbacks; each frame moves the time in the playing direction and calls
  /// each callback whose time it passes.
  /// </summary>
  public class FunTweenManager : MonoBehaviour, IMB_Update {
    public enum Action : byte { PlayForwards, PlayBackwards, Stop }

    [Serializable]
    public struct Entry {
      public float time;
      public SerializedTweenCallback callback;
    }

    [SerializeField] Entry[] _timeline = new Entry[0];

    float time;
    /// <summary>1 forwards, -1 backwards, 0 stopped.</summary>
    int direction;
    bool justStarted;

    float duration => _timeline.Length == 0 ? 0 : _timeline.Max(e => e.time);

    public void run(Action action) {
      switch (action) {
        case Action.PlayForwards: play(0, 1); break;
        case Action.PlayBackwards: play(duration, -1); break;
        case Action.Stop: direction = 0; break;
      }
    }

    void play(float from, int direction) {
      time = from;
      this.direction = direction;
      justStarted = true;
    }

    public void Update() {
      if (direction == 0) return;
      var from = time;
      var started = justStarted;
      // a callback may run() again: that restart is kept for the next frame
      justStarted = false;
      time = Mathf.Clamp(time + direction * Time.deltaTime, 0, duration);
      var evt = new TweenCallback.Event(direction > 0);
      // in the order the playing direction passes them
      foreach (var e in _timeline.OrderBy(x => x.time * direction).ToArray()) {
        var passed = direction > 0
          ? (e.time > from || started && e.time == from) && e.time <= time
          : (e.time < from || started && e.time == from) && e.time >= time;
        if (passed) e.callback.callback.callback(evt);
      }
      if (time == (direction > 0 ? duration : 0)) direction = 0;
    }
  }
}
