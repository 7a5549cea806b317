/*
 * Ignores the first skipEvents calls and runs its child events on every later call; with 1, the
 * second call onward runs, and the counter never resets.
 */
using AdvancedInspector;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  class CodeEventSkipXEvents : CodeEvent {
    [CreateDerived, SerializeField, NotNull]
    private CodeEvent[] codeEvents = CodeEvent.empty;
    [SerializeField]
    private int skipEvents = 1;
    int count;

    public override void onEvent() {
      if (count < skipEvents) count++;
      else codeEvents.invoke();
    }
  }
}
