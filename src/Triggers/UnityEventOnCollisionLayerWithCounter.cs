/*
 * Works like the single-shot layer collision trigger, but fires only on the counter-th matching 2D
 * collision and then never again.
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
  public class UnityEventOnCollisionLayerWithCounter : MonoBehaviour, IMB_OnCollisionEnter2D {
    [SerializeField] LayerMask layerMask;
    /// <summary>
    /// Serialized start value that is decremented at runtime. A value of 0 or less never reaches
    /// exactly 0 again, so the events never fire.
    /// </summary>
    [SerializeField] int counter = 1;
    [NotNull, SerializeField, CreateDerived]
    CodeEvent[] codeEvents = CodeEvent.empty;
    [NotNull, SerializeField, CreateDerived]
    CodeEventGameObject[] codeEventCollision = CodeEventGameObject.empty;

    // ReSharper disable once InconsistentNaming
    [SerializeField, FormerlySerializedAs("onCollision")]
    UnityEvent unityEvent;

    bool triggered;

    public void OnCollisionEnter2D(Collision2D collision) {
      if (!this.enabled) return;
      if (unityEvent == null && !codeEvents.isSet()) return;

      if (triggered) return;
      var layer = collision.gameObject.layer;
      if ((1 << layer & layerMask) == 0) return;

      // Counts only collisions that pass the enabled, events-set and layer checks, e.g. counter 3
      // fires on the third such collision.
      counter--;

      if (counter == 0) {
        // Once fired, later collisions return early before touching the counter.
        triggered = true;
        codeEvents.invoke();
        codeEventCollision.invoke(collision.gameObject);

        unityEvent?.Invoke();
      }
    }
  }
}
