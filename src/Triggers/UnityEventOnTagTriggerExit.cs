/*
 * Passes each collider leaving this 2D trigger to the tag filter in UnityEventOnTagBase.
 */
using com.tinylabproductions.TLPLib.Components.Interfaces;
using UnityEngine;

namespace Assets.modules.code_events.Triggers {
  public class UnityEventOnTagTriggerExit : UnityEventOnTagBase, IMB_OnTriggerExit2D {
    public void OnTriggerExit2D(Collider2D collision) => triggerEvent(collision);
  }
}
