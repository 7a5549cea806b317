/*
 * Runs its child events only while objectToCheck is still a live Unity object; a null or destroyed
 * reference skips them.
 */
using AdvancedInspector;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  public class CodeEventIfObjectAlive : CodeEvent {
    [SerializeField, NotNull]
    private CodeEvent[] codeEvents = CodeEvent.empty;
    [SerializeField]
    private Object objectToCheck;

    public override void onEvent() {
      if (objectToCheck)
        codeEvents.invoke();
    }
  }
}
