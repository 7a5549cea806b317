using System;

namespace com.tinylabproductions.TLPLib.Tween.fun_tween {
  /// <summary>An action run at a point of a tween timeline.</summary>
  public sealed class TweenCallback {
    /// <summary>Says in which direction the timeline was playing when it passed the point.</summary>
    public struct Event {
      public readonly bool playingForwards;
      public Event(bool playingForwards) { this.playingForwards = playingForwards; }
    }

    public readonly Action<Event> callback;

    public TweenCallback(Action<Event> callback) { this.callback = callback; }
  }
}
