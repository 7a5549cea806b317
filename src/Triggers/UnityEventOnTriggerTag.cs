/*
 * Standalone tag trigger: when a collider with the chosen tag enters this 2D trigger, it runs the
 * code events, the GameObject events with that collider's object, and the UnityEvent, by default
 * only once.
 */
using Assets.modules.code_events.Events;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;
using AdvancedInspector;
using Go = com.tinylabproductions.TLPLib.Extensions.GameObjectExts;

namespace Assets.modules.code_events.Triggers {
  [AdvancedInspector(true)]
  public class UnityEventOnTriggerTag : MonoBehaviour {
    /// <summary>
    /// Hides Component.tag, so the comparison uses this serialized filter, not this object's tag.
    /// </summary>
    [SerializeField, TextField(TextFieldType.Tag)] string tag;
    [SerializeField] bool onlyOnce = true;
    [NotNull, SerializeField, CreateDerived]
    CodeEvent[] codeEvents = CodeEvent.empty;
    [NotNull, SerializeField, CreateDerived]
    CodeEventGameObject[] codeEventCollision = CodeEventGameObject.empty;

    // ReSharper disable once InconsistentNaming
    [SerializeField, FormerlySerializedAs("onTrigger")]
    UnityEvent unityEvent;

    bool triggered;
    /// <summary>
    /// Unity finds this message method even though it is internal.
    /// </summary>
    internal void OnTriggerEnter2D(Collider2D collision) {
      if (!this.enabled) return;
      // Nothing happens while both the code events and the UnityEvent are unset, even if
      // GameObject events are set.
      if (unityEvent == null && !codeEvents.isSet()) return;

      if (onlyOnce && triggered) return;
      if (!collision.CompareTag(tag)) return;

      triggered = true;
      codeEvents.invoke();
      codeEventCollision.invoke(collision.gameObject);

      unityEvent?.Invoke();
    }
  }
}
