/*
 * When triggered, adds one 2D body's current velocity to another's, so the receiver keeps its own
 * motion instead of having it replaced.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Events
{
    [AddComponentMenu("")]
    class InheritVelocityFromOtherRigidbody2D : CodeEvent
    {
        [NotNull] [SerializeField] private Rigidbody2D bodyToInheritFrom;
        [NotNull] [SerializeField] private Rigidbody2D bodyToInheritFor;

        public override void onEvent()
        {
            bodyToInheritFor.velocity += bodyToInheritFrom.velocity;
        }

    }
}
