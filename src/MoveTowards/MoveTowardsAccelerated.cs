/*
 * Moves t toward target with a speed that rises linearly over elapsed time, e.g. initialSpeed 2,
 * acceleration 1, after 3 s: speed 5, so 0.1 units at deltaTime 0.02; MoveTowards never
 * overshoots.
 */
using UnityEngine;

namespace Assets.modules.code_events.MoveTowards {
  public class MoveTowardsAccelerated : MoveTowardsBase {
    [SerializeField] float initialSpeed;
    [SerializeField] float acceleration;

    protected override void run(float deltaTime, float elapsedTime) {
      var speed = initialSpeed + acceleration * elapsedTime;
      var dist = speed * deltaTime;
      t.position = Vector3.MoveTowards(t.position, target.position, dist);
    }
  }
}
