/*
 * Overwrites the velocity of the colliding object's Rigidbody2D with the configured vector, and
 * does nothing when the object has no such body.
 */
using Assets.modules.code_events.Events;
using com.tinylabproductions.TLPLib.Extensions;
using UnityEngine;

namespace Assets.modules.code_events.EventsGameObject {
  public class SetVelocityToCollidingRigidbody2D : CodeEventGameObject {
    [UnityEngine.SerializeField]
    private Vector2 velocity;

    public override void onEvent(GameObject go) {
      var body = go.GetComponentOption<Rigidbody2D>();
      Rigidbody2D b;
      if (body.valueOut(out b)) {
        b.velocity = velocity;
      }
    }
  }
}
