/*
 * Sets an Int animator parameter to value; with isRelative on, value is added to the current one,
 * so 4 with value -1 becomes 3.
 */
using UnityEngine;

namespace Assets.modules.code_events.Events {
  public class ChangeAnimatorIntParameter : ChangeAnimatorParameterBase {
    [SerializeField]
    private int value;
    [SerializeField]
    private bool isRelative;

    public override void onEvent() {
      animator.SetInteger(parameterName, isRelative ? animator.GetInteger(parameterName) + value : value);
    }

    protected override AnimatorControllerParameterType type { get { return AnimatorControllerParameterType.Int; } }
  }
}
