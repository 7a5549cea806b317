/*
 * Sets the target's local Euler angles from the value configured in TransformSetterBase.
 */
using UnityEngine;

namespace Assets.modules.code_events.Events
{
    [AddComponentMenu("")]
    public class TransformSetLocalRotation : TransformSetterBase {
        public override void onEvent() =>
            target.localEulerAngles = getValue(target.localEulerAngles, t => t.getRotation);
    }
}
