/*
 * Sets the target's world Euler angles from the configured value.
 */
using UnityEngine;

namespace Assets.modules.code_events.Events
{
    public class TransformSetWorldRotation : TransformSetterBase {
        public override void onEvent() =>
            target.eulerAngles = getValue(target.eulerAngles, t => t.getRotation);
    }
}
