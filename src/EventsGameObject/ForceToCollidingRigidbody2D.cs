/*
 * Pushes the colliding object's Rigidbody2D. It clears the body's velocity, then adds a force of
 * random size along the configured direction or, when none is set, away from this object. Objects
 * without a body are ignored.
 */
using AdvancedInspector;
using Assets.modules.code_events.Events;
using com.tinylabproductions.TLPLib.Data;
using com.tinylabproductions.TLPLib.Extensions;
using com.tinylabproductions.TLPLib.Functional;
using com.tinylabproductions.TLPLib.unity_serialization;
using JetBrains.Annotations;
using UnityEngine;

namespace Assets.modules.code_events.EventsGameObject {
  public class ForceToCollidingRigidbody2D : CodeEventGameObject {

    [UnityEngine.SerializeField]
    private FRange randomForceToApply;
    [UnityEngine.SerializeField]
    private ForceMode2D forceMode;
    [UnityEngine.SerializeField, Help(HelpType.Info, "If set force will be applie in direction\nIf not set, force will be applied away from this object")]
    private UnityOptionVector2 forceDirection;

    public override void onEvent(GameObject go) {
      var body = go.GetComponent<Rigidbody2D>();

      if (body) {
        // Away direction example: this object at (0,0) and the other at (3,4) give (3,4),
        // normalized to (0.6,0.8). At the same spot the vector is zero, so no force results.
        var force = forceDirection.isSome ? forceDirection.__unsafeGetValue : (Vector2) (go.transform.position - transform.position);
        body.velocity = Vector2.zero;
        body.AddForce(force.normalized * randomForceToApply.random, forceMode);
      }
    }
  }
}
