/*
 * Sets a Float animator parameter to value; with isRelative on, value is added to the current one,
 * so 2.5 with value 1 becomes 3.5.
 */
using UnityEngine;

namespace Assets.modules.code_events.Events {
  public class ChangeAnimatorFloatParameter : ChangeAnimatorParameterBase {
    [SerializeField]
    private float value;
    [SerializeField]
    private bool isRelative;

    public override void onEvent() {
      animator.SetFloat(parameterName, isRelative ? animator.GetFloat(parameterName) + value : value);
    }

    protected override AnimatorControllerParameterType type { get { return AnimatorControllerParameterType.Float; } }
  }
}
