using UnityEngine;

namespace com.tinylabproductions.TLPLib.Tween.fun_tween.serialization.tween_callbacks {
  /// <summary>A callback component placed on a tween timeline.</summary>
  public abstract class SerializedTweenCallback : MonoBehaviour {
    public enum InvokeOn : byte { Both, Forwards, Backwards }

    TweenCallback _callback;
    public TweenCallback callback => _callback ?? (_callback = createCallback());

    protected abstract TweenCallback createCallback();

    protected static bool shouldInvoke(InvokeOn invokeOn, TweenCallback.Event evt) =>
      invokeOn == InvokeOn.Both || evt.playingForwards == (invokeOn == InvokeOn.Forwards);
  }
}
