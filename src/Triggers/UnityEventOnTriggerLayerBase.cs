/*
 * Holds the shared layer-filtered trigger logic. Subclasses pass a collider to triggerEvent, which
 * checks the enabled state, that some event is set, onlyOnce and the layer mask. It then runs the
 * code events, the GameObject events with the collider's object, and the UnityEvent.
 */
using Assets.modules.code_events.Events;
using com.tinylabproductions.TLPLib.Components.Interfaces;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using AdvancedInspector;
using com.tinylabproductions.TLPLib.Logger;
using Go = com.tinylabproductions.TLPLib.Extensions.GameObjectExts;

namespace Assets.modules.code_events.Triggers {
  public abstract class UnityEventOnTriggerLayerBase : MonoBehaviour {
    [SerializeField] LayerMask layerMask;
    [SerializeField] bool onlyOnce = true;

    // ReSharper disable once InconsistentNaming
    [SerializeField, FormerlySerializedAs("onTrigger")]
    UnityEvent unityEvent;
    [NotNull, SerializeField, CreateDerived]
    CodeEvent[] codeEvents = CodeEvent.empty;
    [NotNull, SerializeField, CreateDerived]
    CodeEventGameObject[] codeEventCollision = CodeEventGameObject.empty;

    bool triggered;

    protected void triggerEvent(Collider2D collision) {
      if (!this.enabled) return;
      // Only the plain code events and the UnityEvent count here: with neither set, the call is
      // ignored and triggered stays false.
      if (unityEvent == null && !codeEvents.isSet()) return;

      if (onlyOnce && triggered) return;
      var layer = collision.gameObject.layer;
      // Shift binds tighter than &, so an object on layer 3 passes only if mask bit 8 is set.
      if ((1 << layer & layerMask) == 0) return;

      triggered = true;
      codeEvents.invoke();
      codeEventCollision.invoke(collision.gameObject);

      unityEvent?.Invoke();
    }
  }
}
