/*
 * Passes each collider entering this 2D trigger to the layer filter in
 * UnityEventOnTriggerLayerBase.
 */
using com.tinylabproductions.TLPLib.Components.Interfaces;
using UnityEngine;

namespace Assets.modules.code_events.Triggers {
  public class UnityEventOnTriggerEnterLayer : UnityEventOnTriggerLayerBase, IMB_OnTriggerEnter2D {
    public void OnTriggerEnter2D(Collider2D collision) => triggerEvent(collision);
  }
}
