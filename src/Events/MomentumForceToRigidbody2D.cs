/*
 * When triggered, stops a 2D body and pushes it again with a fixed force along the direction it
 * was moving.
 */
using com.tinylabproductions.TLPLib.Functional;
using UnityEngine;

namespace Assets.modules.code_events.Events
{
    [AddComponentMenu("")]
    public class MomentumForceToRigidbody2D : CodeEvent
    {
        [SerializeField]
        [AdvancedInspector.Help(AdvancedInspector.HelpType.Info, "Gives force to Target Body in direction it is going")]
        [JetBrains.Annotations.NotNull]
        Rigidbody2D targetBody;
        [SerializeField] float force;
        [SerializeField] ForceMode2D mode = ForceMode2D.Force;

        public override void onEvent()
        {
            // Read before the velocity is cleared; a body at rest yields a zero direction, so it
            // simply stops.
            var move = targetBody.velocity.normalized;
            targetBody.velocity = Vector2.zero;
            targetBody.AddForce(move * force, mode);
        }
    }
}
