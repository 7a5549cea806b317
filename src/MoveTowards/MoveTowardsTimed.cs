/*
 * Eases toward the target so that it arrives as time runs out.
 */
using com.tinylabproductions.TLPLib.Components.Interfaces;
using UnityEngine;

namespace Assets.modules.code_events.MoveTowards {
  public class MoveTowardsTimed : MoveTowardsBase, IMB_OnValidate {
    [SerializeField]
    private float time = 1f;

    protected override void run(float deltaTime, float elapsedTime) {
      // Each frame covers deltaTime over the remaining time: time 1, elapsed 0.5 and deltaTime 0.1
      // cover 0.2 of the gap. At zero remaining time the ratio is infinite, and Lerp clamps it to
      // a snap.
      t.position = Vector3.Lerp(t.position, target.position, deltaTime / Mathf.Max(time - elapsedTime, 0.0f));
    }

    public new void OnValidate() {
      base.OnValidate();
      if (time < 0.0f) time = 0.0f;
    }
  }
}
