/*
 * Fires the chosen Trigger parameter on the animator each time the event runs.
 */
using UnityEngine;

namespace Assets.modules.code_events.Events {
  public class ChangeAnimatorTriggerParameter : ChangeAnimatorParameterBase {
    public override void onEvent() {
      animator.SetTrigger(parameterName);
    }

    protected override AnimatorControllerParameterType type { get { return AnimatorControllerParameterType.Trigger; } }
  }
}
