/*
 * Holds the shared logic for the tag-filtered 2D physics triggers. Subclasses pass the other
 * collider to triggerEvent, which runs the code events on each match, or on the first match only
 * when onlyOnce is on.
 */
using AdvancedInspector;
using Assets.modules.code_events.Events;
using JetBrains.Annotations;
using UnityEngine;
using Go = com.tinylabproductions.TLPLib.Extensions.GameObjectExts;

namespace Assets.modules.code_events.Triggers {
  public abstract class UnityEventOnTagBase : MonoBehaviour {
    /// <summary>
    /// This field hides Component.tag, so inside this class tag is the filter compared against the
    /// other collider, not this object's own tag.
    /// </summary>
    [TextField(TextFieldType.Tag)]
    public string tag;
    [SerializeField] bool onlyOnce = true;

    [NotNull, SerializeField, CreateDerived]
    CodeEvent[] codeEvents = CodeEvent.empty;
    [NotNull, SerializeField, CreateDerived]
    CodeEventGameObject[] codeEventsGO = CodeEventGameObject.empty;

    bool triggered;

    /// <summary>
    /// Unlike the layer triggers, there is no early return when no events are set, so triggered is
    /// still set on a match.
    /// </summary>
    protected void triggerEvent(Collider2D collision) {
      if (!this.enabled) return;
      if (onlyOnce && triggered) return;
      if (!collision.CompareTag(tag)) return;

      triggered = true;
      codeEvents.invoke();
      codeEventsGO.invoke(collision.gameObject);
    }
  }
}
