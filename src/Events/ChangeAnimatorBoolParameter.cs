/*
 * Sets a Bool parameter of the animator, picked from the base's filtered name list, to the
 * configured value on each event.
 */
using UnityEngine;

namespace Assets.modules.code_events.Events {
  public class ChangeAnimatorBoolParameter : ChangeAnimatorParameterBase {
    [SerializeField]
    private bool value;

    public override void onEvent() {
      animator.SetBool(parameterName, value);
    }

    protected override AnimatorControllerParameterType type { get { return AnimatorControllerParameterType.Bool; } }
  }
}
