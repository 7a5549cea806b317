/*
 * Passes each event on to the assigned UnityEventRunnable by calling its runEvents.
 */
using Assets.modules.code_events.Triggers;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  public sealed class CodeEventRunRunnable : CodeEvent {

    [SerializeField, NotNull]
    private UnityEventRunnable runnable;

    public override void onEvent() {
      runnable.runEvents();
    }
  }
}
