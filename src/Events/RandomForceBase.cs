/*
 * Base for events that push bodies with a random force; each subclass chooses the bodies and calls
 * randomForceToBody.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.Events {
    [AddComponentMenu("")]
    abstract class RandomForceBase : CodeEvent {
        [SerializeField] Vector2 from, to;

        protected abstract void applyForce();

        public override void onEvent() {
            applyForce();
        }

        /// <summary>
        /// Each axis is drawn independently: from (1,-2) to (3,2) gives x in 1..3 and y in -2..2.
        /// </summary>
        protected Vector2 randomForceToBody() {
            return new Vector2( Random.Range(from.x, to.x) , Random.Range(from.y, to.y) );
        }
    }
}
