/*
 * Detaches the target from its parent and keeps its world placement. With
 * destroyTargetWhenThisGetsDestroyed set, destroying this component also destroys the target's
 * GameObject if it still exists.
 */
using UnityEngine;
using com.tinylabproductions.TLPLib.Components.Interfaces;

namespace Assets.modules.code_events.Events {
  [AddComponentMenu("")]
  public class CodeEventSetNullParent :
    CodeEvent, IMB_OnDestroy
  {
    [SerializeField]
    private Transform target;
    [SerializeField]
    private bool destroyTargetWhenThisGetsDestroyed;

    public override void onEvent() => target.parent = null;

    public void OnDestroy() {
      if (destroyTargetWhenThisGetsDestroyed && target)
        Object.Destroy(target.gameObject);
    }
  }
}
