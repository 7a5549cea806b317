/*
 * Sets the target's local scale; a source transform supplies its local or lossy scale.
 */
using UnityEngine;

namespace Assets.modules.code_events.Events
{
    [AddComponentMenu("")]
    public class TransformSetScale : TransformSetterBase {
        public override void onEvent() =>
            target.localScale = getValue(target.localScale, t => t.getScale);
    }
}
