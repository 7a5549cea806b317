/*
 * Passes the other collider of each starting 2D collision to the tag filter in
 * UnityEventOnTagBase.
 */
using com.tinylabproductions.TLPLib.Components.Interfaces;
using UnityEngine;

namespace Assets.modules.code_events.Triggers {
  public class UnityEventOnTagCollisionEnter : UnityEventOnTagBase, IMB_OnCollisionEnter2D {
    public void OnCollisionEnter2D(Collision2D collision) => triggerEvent(collision.collider);
  }
}
