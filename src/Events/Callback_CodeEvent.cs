/*
 * Turns a list of code events into a tween callback: createCallback wraps them in a TweenCallback
 * whose handler runs them only when shouldInvoke accepts the configured _invokeOn for the incoming
 * callback event.
 */
using System;
using AdvancedInspector;
using com.tinylabproductions.TLPLib.Tween.fun_tween;
using com.tinylabproductions.TLPLib.Tween.fun_tween.serialization.tween_callbacks;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Events {
  public class Callback_CodeEvent : SerializedTweenCallback {

    [SerializeField]
    InvokeOn _invokeOn;

    [CreateDerived, SerializeField]
    [NotNull]
    private CodeEvent[] _onEvent = CodeEvent.empty;
    protected override TweenCallback createCallback() {
      return new TweenCallback(
        evt => {
          if (shouldInvoke(_invokeOn, evt))
            _onEvent.invoke();
        }
      );
    }

    public override string ToString() {
      return String.Format("Code Event @ {0}", _invokeOn);
    }
  }
}
