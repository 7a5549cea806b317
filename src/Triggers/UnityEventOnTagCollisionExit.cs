/*
 * Passes the other collider of each ending 2D collision to the tag filter in UnityEventOnTagBase.
 */
using com.tinylabproductions.TLPLib.Components.Interfaces;
using UnityEngine;

namespace Assets.modules.code_events.Triggers {
  public class UnityEventOnTagCollisionExit : UnityEventOnTagBase, IMB_OnCollisionExit2D {
    public void OnCollisionExit2D(Collision2D collision) => triggerEvent(collision.collider);
  }
}
