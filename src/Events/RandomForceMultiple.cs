/*
 * Pushes every listed body with a random force, drawing a separate vector for each body.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Events
{
    [AddComponentMenu("")]
    class RandomForceMultiple : RandomForceBase
    {
        [NotNull] [SerializeField] Rigidbody2D[] forceToApply;

        protected override void applyForce()
        {
            foreach (var body in forceToApply)
                body.AddForce(randomForceToBody());
        }
    }
}
