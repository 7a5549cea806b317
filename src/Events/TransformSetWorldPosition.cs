/*
 * Sets the target's world position from the configured value.
 */
using UnityEngine;

namespace Assets.modules.code_events.Events
{
    public class TransformSetWorldPosition : TransformSetterBase {
        public override void onEvent() =>
            target.position = getValue(target.position, t => t.getPosition);
    }
}
