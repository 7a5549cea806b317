/*
 * Moves the target transform to the configured position, measured in its parent's space, each time
 * the event runs.
 */
using UnityEngine;

namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  public class CodeEventSetLocalPosition : CodeEvent {
    [SerializeField]
    private Transform target;
    [SerializeField]
    private Vector3 localPosition;
    public override void onEvent() {
      target.localPosition = localPosition;
    }
  }
}
