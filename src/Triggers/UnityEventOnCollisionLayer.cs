/*
 * Runs its code events, its GameObject code events with the other body, and its UnityEvent when a
 * 2D collision starts with an object on a layer in layerMask, by default only the first time.
 */
using Assets.modules.code_events.Events;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;
using AdvancedInspector;
using com.tinylabproductions.TLPLib.Logger;
using Go = com.tinylabproductions.TLPLib.Extensions.GameObjectExts;

namespace Assets.modules.code_events.Triggers {
  public class UnityEventOnCollisionLayer : MonoBehaviour, IMB_OnCollisionEnter2D {
    [SerializeField] LayerMask layerMask;
    [SerializeField] bool onlyOnce = true;
    [NotNull, SerializeField, CreateDerived]
    CodeEvent[] codeEvent = CodeEvent.empty;
    [NotNull, SerializeField, CreateDerived]
    CodeEventGameObject[] codeEventCollision = CodeEventGameObject.empty;

    // ReSharper disable once InconsistentNaming
    [SerializeField, FormerlySerializedAs("onCollision")]
    UnityEvent unityEvent;

    bool triggered;

    public void OnCollisionEnter2D(Collision2D collision) {
      if (!this.enabled) return;
      // The GameObject events alone do not count: with neither of these set, the collision is
      // ignored and triggered stays false.
      if (unityEvent == null && !codeEvent.isSet()) return;

      if (onlyOnce && triggered) return;
      var layer = collision.gameObject.layer;
      // Layer to bit test: shift binds tighter than &, so layer 8 gives 256 and passes only if the
      // mask includes that bit.
      if ((1 << layer & layerMask) == 0) return;

      // Set even when onlyOnce is off; it only blocks later calls when onlyOnce is on.
      triggered = true;
      codeEvent.invoke();
      codeEventCollision.invoke(collision.gameObject);
      unityEvent?.Invoke();
    }
  }
}
