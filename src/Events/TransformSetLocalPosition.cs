/*
 * Sets the target's local position from the value configured in TransformSetterBase.
 */
using UnityEngine;

namespace Assets.modules.code_events.Events
{
    [AddComponentMenu("")]
    public class TransformSetLocalPosition : TransformSetterBase {
        public override void onEvent() =>
            target.localPosition = getValue(target.localPosition, t => t.getPosition);
    }
}
