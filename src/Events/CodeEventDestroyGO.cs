/*
 * Destroys the assigned GameObject when the event runs, and does nothing if it is unassigned or
 * already destroyed.
 */
using UnityEngine;
using JetBrains.Annotations;

namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  public class CodeEventDestroyGO : CodeEvent {
    [SerializeField, NotNull]
    private GameObject objectToDestroy;

    public override void onEvent() {
      if (objectToDestroy)
        Object.Destroy(objectToDestroy);
    }
  }
}
