/*
 * Overwrites a 2D body's velocity with a fixed vector when triggered, discarding its current
 * motion.
 */
using UnityEngine;
using JetBrains.Annotations;

namespace Assets.modules.code_events.Events {
    public class SetBodyVelocity : CodeEvent {
        [SerializeField, NotNull] Rigidbody2D body;
        [SerializeField] Vector2 velocity;

        public override void onEvent() => body.velocity = velocity;
    }
}
