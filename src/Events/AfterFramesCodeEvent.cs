/*
 * Runs its child events after waiting skipFrames frames in a coroutine, one frame per loop pass;
 * with skipFrames at zero they run at once, inside onEvent.
 */
using System.Collections;
using AdvancedInspector;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Events {
  public class AfterFramesCodeEvent : CodeEvent {

    [SerializeField]
    private uint skipFrames = 1;

    [CreateDerived, NotNull, SerializeField]
    private CodeEvent[] onFrame = empty;

    public override void onEvent() {
      StartCoroutine(onFrameCoroutine());
    }

    IEnumerator onFrameCoroutine() {
      for (var i = 0; i < skipFrames; i++) {
        yield return null;
      }
      onFrame.invoke();
    }

  }
}
